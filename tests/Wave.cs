/*
 * Builds small, repeatable sound files for music-library tests. Write lays out the RIFF header, a
 * PCM format chunk, a LIST chunk holding the tags that Info builds, and the data chunk. The Random
 * is seeded with 1, so the noise is identical on every run.
 */
using System.Text;

namespace Tests;

// Writes 16-bit mono PCM .wav files with RIFF INFO tags, for the music library: loud white noise or silence, a second at a time.
public static class Wave
{
    const int iSampleRate = 8000;

    public static void Write(string path, string title, string artist, string album, string genre, params bool[] loudSeconds)
    {
        Random random = new(1);
        using BinaryWriter w = new(File.Create(path));
        byte[] info = Info(("INAM", title), ("IART", artist), ("IPRD", album), ("IGNR", genre));
        // Each sample takes two bytes, so three seconds give 3 * 8000 * 2 = 48000 bytes.
        int dataSize = loudSeconds.Length * iSampleRate * 2;
        w.Write(Encoding.ASCII.GetBytes("RIFF"));
        // The RIFF size counts everything after this field: WAVE (4), the fmt header and body (8 +
        // 16), the LIST header and body (8 + info) and the data header and samples (8 + dataSize).
        w.Write(4 + 8 + 16 + 8 + info.Length + 8 + dataSize);
        w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
        w.Write(16);
        // Format 1 (PCM), one channel, the sample rate, a byte rate of rate * 2, block align 2 and
        // 16 bits per sample.
        w.Write((short)1); w.Write((short)1); w.Write(iSampleRate); w.Write(iSampleRate * 2); w.Write((short)2); w.Write((short)16);
        w.Write(Encoding.ASCII.GetBytes("LIST"));
        w.Write(info.Length);
        w.Write(info);
        w.Write(Encoding.ASCII.GetBytes("data"));
        w.Write(dataSize);
        foreach (bool loud in loudSeconds)
            for (int i = 0; i < iSampleRate; i++)
                w.Write(loud ? (short)random.Next(-30000, 30000) : (short)0);
    }

    static byte[] Info(params (string tag, string value)[] tags)
    {
        MemoryStream ms = new();
        BinaryWriter w = new(ms);
        w.Write(Encoding.ASCII.GetBytes("INFO"));
        foreach ((string tag, string value) in tags)
        {
            // Each value ends with a NUL, which its size includes. An odd size gets one pad byte
            // that the size leaves out, so RIFF chunks stay word-aligned; for example, "Rock"
            // takes 5 bytes plus a pad.
            byte[] text = Encoding.ASCII.GetBytes(value + "\0");
            w.Write(Encoding.ASCII.GetBytes(tag));
            w.Write(text.Length);
            w.Write(text);
            if (text.Length % 2 == 1)
                w.Write((byte)0);
        }
        return ms.ToArray();
    }
}
