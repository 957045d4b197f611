// Stand-in for the XNA Game Studio 3.1 media player (Microsoft.Xna.Framework.Media), written for this project.
// It plays in real time with no sound device: the queue, state, next/previous, shuffle and events work as on
// the console (events come on the game's thread before the next Update), each song played, paused, resumed,
// stopped or changed prints one line "music: ...", and GetVisualizationData fills Frequencies from the PCM
// samples at the current position. No other music player runs on this host, so the game has control.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;

namespace Microsoft.Xna.Framework.Media
{
    public enum MediaState
    {
        Stopped,
        Playing,
        Paused,
    }

    /// <summary>
    /// XNA's MediaQueue also has a public ActiveSongIndex and an indexer over its songs. This stub
    /// exposes only Count and ActiveSong and keeps the index internal.
    /// </summary>
    public class MediaQueue
    {
        internal List<Song> m_Songs = new List<Song>();
        internal int m_iActiveSongIndex;

        public int Count { get { return m_Songs.Count; } }
        public Song ActiveSong { get { return m_Songs.Count == 0 ? null : m_Songs[m_iActiveSongIndex]; } }
    }

    /// <summary>
    /// Only Frequencies is filled here. XNA's VisualizationData also carries Samples, which this
    /// stub lacks.
    /// </summary>
    public class VisualizationData
    {
        internal const int iBins = 256;
        internal readonly float[] m_Frequencies = new float[iBins];

        public VisualizationData()
        {
            Frequencies = new ReadOnlyCollection<float>(m_Frequencies);
        }

        // 0 to 1 on a decibel scale over 80 dB
        public ReadOnlyCollection<float> Frequencies { get; private set; }
    }

    public static class MediaPlayer
    {
        const int iWindow = 2 * VisualizationData.iBins;
        static readonly double[] s_Cos = Enumerable.Range(0, iWindow).Select(i => Math.Cos(2 * Math.PI * i / iWindow)).ToArray();
        static readonly double[] s_Sin = Enumerable.Range(0, iWindow).Select(i => Math.Sin(2 * Math.PI * i / iWindow)).ToArray();
        static readonly Random s_Random = new Random();
        static readonly Stopwatch s_Clock = new Stopwatch();
        static TimeSpan s_tsPositionAtClockStart;
        static bool s_bActiveSongChanged;
        static bool s_bMediaStateChanged;

        static MediaPlayer()
        {
            Queue = new MediaQueue();
            Volume = 1f;
        }

        public static event EventHandler<EventArgs> ActiveSongChanged;
        public static event EventHandler<EventArgs> MediaStateChanged;

        public static MediaQueue Queue { get; private set; }
        public static MediaState State { get; private set; }
        public static bool IsShuffled { get; set; }
        /// <summary>
        /// Volume is stored as given and changes nothing here, since no sound is made; in XNA it
        /// scales playback.
        /// </summary>
        public static float Volume { get; set; }
        public static bool IsVisualizationEnabled { get; set; }
        public static bool GameHasControl { get { return true; } }
        /// <summary>
        /// PlayPosition is private in this stub but public on XNA's MediaPlayer. XNA's IsMuted and
        /// IsRepeating are absent too, so here MoveNext at the last song always stops instead of
        /// looping.
        /// </summary>
        static TimeSpan PlayPosition { get { return s_tsPositionAtClockStart + s_Clock.Elapsed; } }

        public static void Play(Song song)
        {
            Play(new[] { song });
        }

        public static void Play(SongCollection songs)
        {
            Play(IsShuffled ? songs.OrderBy(song => s_Random.Next()).ToArray() : songs.ToArray());
        }

        static void Play(Song[] songs)
        {
            Queue.m_Songs = songs.ToList();
            StartSong(0, "play");
            SetState(MediaState.Playing);
        }

        public static void Pause()
        {
            if (State != MediaState.Playing)
                return;
            s_tsPositionAtClockStart = PlayPosition;
            s_Clock.Reset();
            SetState(MediaState.Paused);
            Host.WriteLine("music: pause " + Queue.ActiveSong.Name);
        }

        public static void Resume()
        {
            if (State != MediaState.Paused)
                return;
            s_Clock.Start();
            SetState(MediaState.Playing);
            Host.WriteLine("music: resume " + Queue.ActiveSong.Name);
        }

        public static void Stop()
        {
            if (State == MediaState.Stopped)
                return;
            s_Clock.Reset();
            s_tsPositionAtClockStart = TimeSpan.Zero;
            SetState(MediaState.Stopped);
            Host.WriteLine("music: stop");
        }

        public static void MoveNext()
        {
            if (Queue.m_iActiveSongIndex + 1 < Queue.Count)
                StartSong(Queue.m_iActiveSongIndex + 1, "song");
            else
                Stop();
        }

        public static void MovePrevious()
        {
            if (Queue.Count > 0)
                StartSong(Math.Max(Queue.m_iActiveSongIndex - 1, 0), "song");
        }

        static void StartSong(int iIndex, string szWhat)
        {
            Queue.m_iActiveSongIndex = iIndex;
            s_tsPositionAtClockStart = TimeSpan.Zero;
            if (State == MediaState.Paused)
                s_Clock.Reset();
            else
                s_Clock.Restart();
            s_bActiveSongChanged = true;
            Host.WriteLine("music: " + szWhat + " " + Queue.ActiveSong.Name);
        }

        static void SetState(MediaState state)
        {
            if (State != state)
            {
                State = state;
                s_bMediaStateChanged = true;
            }
        }

        // once a frame before Update: the song at its end gives way to the next, and the events come
        internal static void Tick()
        {
            if (State == MediaState.Playing && PlayPosition >= Queue.ActiveSong.Duration)
                MoveNext();

            if (s_bActiveSongChanged)
            {
                s_bActiveSongChanged = false;
                if (ActiveSongChanged != null)
                    ActiveSongChanged(null, EventArgs.Empty);
            }
            if (s_bMediaStateChanged)
            {
                s_bMediaStateChanged = false;
                if (MediaStateChanged != null)
                    MediaStateChanged(null, EventArgs.Empty);
            }
        }

        // the magnitude spectrum of the samples from the play position on, 0 to 1 over 80 dB
        public static void GetVisualizationData(VisualizationData visualizationData)
        {
            Array.Clear(visualizationData.m_Frequencies, 0, VisualizationData.iBins);
            if (!IsVisualizationEnabled || State != MediaState.Playing)
                return;

            Song song = Queue.ActiveSong;
            float[] samples = song.MonoSamples;
            int iStart = (int)(PlayPosition.TotalSeconds * song.SampleRate);
            if (iStart + iWindow > samples.Length)
                return;

            for (int k = 0; k < VisualizationData.iBins; k++)
            {
                double dReal = 0, dImaginary = 0;
                for (int n = 0; n < iWindow; n++)
                {
                    int iAngle = k * n % iWindow;
                    dReal += samples[iStart + n] * s_Cos[iAngle];
                    dImaginary -= samples[iStart + n] * s_Sin[iAngle];
                }
                double dMagnitude = Math.Sqrt(dReal * dReal + dImaginary * dImaginary) / (iWindow / 2);
                double dDecibels = 20 * Math.Log10(dMagnitude + 1e-12);
                visualizationData.m_Frequencies[k] = (float)Math.Max(0, Math.Min(1, (dDecibels + 80) / 80));
            }
        }
    }
}
