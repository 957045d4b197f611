// Stand-in for the XNA Game Studio 3.1 media library (Microsoft.Xna.Framework.Media), written for this project.
// The one media source is this machine; its library is the .wav files under the music folder (the environment
// variable XNA_MUSIC names it, by default ~/Music), with artist, album, title and genre from the files' RIFF
// INFO tags (IART, IPRD, INAM, IGNR; else "Unknown ..." and the file name), and playlists from .m3u files there.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Microsoft.Xna.Framework.Media
{
    public enum MediaSourceType
    {
        LocalDevice,
        WindowsMediaConnect,
    }

    public class MediaSource
    {
        MediaSource(string szName, string szFolder)
        {
            Name = szName;
            Folder = szFolder;
        }

        public string Name { get; private set; }
        public MediaSourceType MediaSourceType { get { return MediaSourceType.LocalDevice; } }
        internal string Folder { get; private set; }

        public static IList<MediaSource> GetAvailableMediaSources()
        {
            string szFolder = Environment.GetEnvironmentVariable("XNA_MUSIC");
            if (string.IsNullOrEmpty(szFolder))
                szFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Music");
            return new List<MediaSource> { new MediaSource(Environment.MachineName, szFolder) };
        }
    }

    public abstract class MediaCollection<T> : IEnumerable<T>
    {
        readonly List<T> m_Items;

        internal MediaCollection(IEnumerable<T> items) { m_Items = items.ToList(); }

        public int Count { get { return m_Items.Count; } }
        public T this[int index] { get { return m_Items[index]; } }

        public IEnumerator<T> GetEnumerator() { return m_Items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class SongCollection : MediaCollection<Song> { internal SongCollection(IEnumerable<Song> songs) : base(songs) { } }
    public class AlbumCollection : MediaCollection<Album> { internal AlbumCollection(IEnumerable<Album> albums) : base(albums) { } }
    public class ArtistCollection : MediaCollection<Artist> { internal ArtistCollection(IEnumerable<Artist> artists) : base(artists) { } }
    public class GenreCollection : MediaCollection<Genre> { internal GenreCollection(IEnumerable<Genre> genres) : base(genres) { } }
    public class PlaylistCollection : MediaCollection<Playlist> { internal PlaylistCollection(IEnumerable<Playlist> playlists) : base(playlists) { } }

    public class Album
    {
        internal Album(string szName, IEnumerable<Song> songs) { Name = szName; Songs = new SongCollection(songs); }

        public string Name { get; private set; }
        public SongCollection Songs { get; private set; }
    }

    // an artist or a genre: the songs under its name and the albums they are on
    public abstract class SongGroup
    {
        internal SongGroup(string szName, IEnumerable<Song> songs, IEnumerable<Album> allAlbums)
        {
            Name = szName;
            Songs = new SongCollection(songs);
            Albums = new AlbumCollection(allAlbums.Where(album => album.Songs.Intersect(Songs).Any()));
        }

        public string Name { get; private set; }
        public SongCollection Songs { get; private set; }
        public AlbumCollection Albums { get; private set; }
    }

    public class Artist : SongGroup
    {
        internal Artist(string szName, IEnumerable<Song> songs, IEnumerable<Album> allAlbums) : base(szName, songs, allAlbums) { }
    }

    public class Genre : SongGroup
    {
        internal Genre(string szName, IEnumerable<Song> songs, IEnumerable<Album> allAlbums) : base(szName, songs, allAlbums) { }
    }

    public class Playlist
    {
        internal Playlist(string szName, IEnumerable<Song> songs) { Name = szName; Songs = new SongCollection(songs); }

        public string Name { get; private set; }
        public SongCollection Songs { get; private set; }
    }

    public class MediaLibrary
    {
        public MediaLibrary(MediaSource mediaSource)
        {
            string szFolder = mediaSource.Folder;
            List<Song> songs = new List<Song>();
            List<string> playlistFiles = new List<string>();
            if (Directory.Exists(szFolder))
            {
                songs = Directory.EnumerateFiles(szFolder, "*.wav", SearchOption.AllDirectories).Select(szFile => new Song(szFile)).OrderBy(song => song.Name).ToList();
                playlistFiles = Directory.EnumerateFiles(szFolder, "*.m3u", SearchOption.AllDirectories).OrderBy(szFile => szFile).ToList();
            }

            Songs = new SongCollection(songs);
            List<Album> albums = songs.GroupBy(song => song.AlbumName).OrderBy(g => g.Key).Select(g => new Album(g.Key, g)).ToList();
            Albums = new AlbumCollection(albums);
            Artists = new ArtistCollection(songs.GroupBy(song => song.ArtistName).OrderBy(g => g.Key).Select(g => new Artist(g.Key, g, albums)));
            Genres = new GenreCollection(songs.GroupBy(song => song.GenreName).OrderBy(g => g.Key).Select(g => new Genre(g.Key, g, albums)));
            Playlists = new PlaylistCollection(playlistFiles.Select(szFile => ReadPlaylist(szFile, songs)));
        }

        public SongCollection Songs { get; private set; }
        public AlbumCollection Albums { get; private set; }
        public ArtistCollection Artists { get; private set; }
        public GenreCollection Genres { get; private set; }
        public PlaylistCollection Playlists { get; private set; }

        // an .m3u playlist lists song files, relative to its own folder; '#' lines are comments
        static Playlist ReadPlaylist(string szFile, List<Song> songs)
        {
            string szFolder = Path.GetDirectoryName(szFile);
            IEnumerable<Song> listed = File.ReadAllLines(szFile)
                .Select(szLine => szLine.Trim())
                .Where(szLine => szLine.Length > 0 && !szLine.StartsWith("#"))
                .Select(szLine => Path.GetFullPath(Path.Combine(szFolder, szLine.Replace('\\', '/'))))
                .SelectMany(szPath => songs.Where(song => song.FilePath == szPath));
            return new Playlist(Path.GetFileNameWithoutExtension(szFile), listed);
        }
    }

    public class Song
    {
        float[] m_MonoSamples;

        internal Song(string szFile)
        {
            FilePath = Path.GetFullPath(szFile);
            Name = Path.GetFileNameWithoutExtension(szFile);
            ArtistName = "Unknown Artist";
            AlbumName = "Unknown Album";
            GenreName = "Unknown Genre";
            ReadWave(false);
        }

        public string Name { get; private set; }
        public TimeSpan Duration { get; private set; }
        internal string FilePath { get; private set; }
        internal string ArtistName { get; private set; }
        internal string AlbumName { get; private set; }
        internal string GenreName { get; private set; }
        internal int SampleRate { get; private set; }

        // the PCM samples, mixed to mono in -1..1, read when the song is first played
        internal float[] MonoSamples
        {
            get
            {
                if (m_MonoSamples == null)
                    ReadWave(true);
                return m_MonoSamples;
            }
        }

        void ReadWave(bool bReadSamples)
        {
            using (BinaryReader reader = new BinaryReader(File.OpenRead(FilePath)))
            {
                if (Encoding.ASCII.GetString(reader.ReadBytes(4)) != "RIFF")
                    throw new InvalidDataException(FilePath + " is not a RIFF file");
                reader.ReadInt32();
                if (Encoding.ASCII.GetString(reader.ReadBytes(4)) != "WAVE")
                    throw new InvalidDataException(FilePath + " is not a WAVE file");

                int iChannels = 1, iBitsPerSample = 16, iByteRate = 1;
                while (reader.BaseStream.Position + 8 <= reader.BaseStream.Length)
                {
                    string szChunk = Encoding.ASCII.GetString(reader.ReadBytes(4));
                    int iSize = reader.ReadInt32();
                    long lNext = reader.BaseStream.Position + iSize + (iSize & 1);
                    switch (szChunk)
                    {
                        case "fmt ":
                            reader.ReadInt16();
                            iChannels = reader.ReadInt16();
                            SampleRate = reader.ReadInt32();
                            iByteRate = reader.ReadInt32();
                            reader.ReadInt16();
                            iBitsPerSample = reader.ReadInt16();
                            break;
                        case "data":
                            Duration = TimeSpan.FromSeconds((double)iSize / iByteRate);
                            if (bReadSamples)
                                m_MonoSamples = MixToMono(reader.ReadBytes(iSize), iChannels, iBitsPerSample);
                            break;
                        case "LIST":
                            if (Encoding.ASCII.GetString(reader.ReadBytes(4)) == "INFO")
                                ReadInfo(reader, lNext);
                            break;
                    }
                    reader.BaseStream.Position = lNext;
                }
            }
        }

        void ReadInfo(BinaryReader reader, long lEnd)
        {
            while (reader.BaseStream.Position + 8 <= lEnd)
            {
                string szTag = Encoding.ASCII.GetString(reader.ReadBytes(4));
                int iSize = reader.ReadInt32();
                string szValue = Encoding.UTF8.GetString(reader.ReadBytes(iSize)).TrimEnd('\0').Trim();
                if ((iSize & 1) == 1)
                    reader.ReadByte();
                if (szValue.Length == 0)
                    continue;
                switch (szTag)
                {
                    case "INAM": Name = szValue; break;
                    case "IART": ArtistName = szValue; break;
                    case "IPRD": AlbumName = szValue; break;
                    case "IGNR": GenreName = szValue; break;
                }
            }
        }

        static float[] MixToMono(byte[] data, int iChannels, int iBitsPerSample)
        {
            int iBytesPerSample = iBitsPerSample / 8;
            int iFrames = data.Length / (iBytesPerSample * iChannels);
            float[] samples = new float[iFrames];
            for (int i = 0; i < iFrames; i++)
            {
                float fSum = 0;
                for (int c = 0; c < iChannels; c++)
                {
                    int iOffset = (i * iChannels + c) * iBytesPerSample;
                    fSum += iBytesPerSample == 1 ? (data[iOffset] - 128) / 128f : BitConverter.ToInt16(data, iOffset) / 32768f;
                }
                samples[i] = fSum / iChannels;
            }
            return samples;
        }
    }
}
