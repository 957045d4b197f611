// Stand-in for XNA Game Studio 3.1 XACT audio (Microsoft.Xna.Framework.Audio), written for this project.
// There is no sound device: the engine, sound bank and wave bank files must exist, the placeholder sound bank
// lists its cue names one a line (an unknown cue throws as XACT does), and the speaker prints one line
// "sound: ..." for each cue played, stopped, paused or resumed and each global variable set.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Microsoft.Xna.Framework.Audio
{
    public enum AudioStopOptions
    {
        AsAuthored,
        Immediate,
    }

    internal static class XactFile
    {
        internal static string Require(string szFile)
        {
            string szPath = szFile.Replace('\\', '/');
            if (!File.Exists(szPath))
                throw new FileNotFoundException("XACT file not found", szPath);
            return szPath;
        }
    }

    public class AudioEngine : IDisposable
    {
        readonly Dictionary<string, float> m_GlobalVariables = new Dictionary<string, float>(StringComparer.OrdinalIgnoreCase);

        public AudioEngine(string settingsFile)
        {
            XactFile.Require(settingsFile);
        }

        public float GetGlobalVariable(string name)
        {
            float fValue;
            m_GlobalVariables.TryGetValue(name, out fValue);
            return fValue;
        }

        public void SetGlobalVariable(string name, float value)
        {
            m_GlobalVariables[name] = value;
            Host.WriteLine("sound: " + name + " = " + value.ToString("0.##", CultureInfo.InvariantCulture));
        }

        public void Dispose() { }
    }

    public class WaveBank : IDisposable
    {
        public WaveBank(AudioEngine audioEngine, string nonStreamingWaveBankFilename)
        {
            XactFile.Require(nonStreamingWaveBankFilename);
        }

        public void Dispose() { }
    }

    public class SoundBank : IDisposable
    {
        readonly HashSet<string> m_CueNames;

        public SoundBank(AudioEngine audioEngine, string filename)
        {
            m_CueNames = new HashSet<string>(File.ReadAllLines(XactFile.Require(filename)).Select(szLine => szLine.Trim()).Where(szLine => szLine.Length > 0),
                                             StringComparer.OrdinalIgnoreCase);
        }

        public Cue GetCue(string name)
        {
            if (!m_CueNames.Contains(name))
                throw new InvalidOperationException("The cue \"" + name + "\" is not in the sound bank.");
            return new Cue(name);
        }

        public void PlayCue(string name)
        {
            GetCue(name).Play();
        }

        public void Dispose() { }
    }

    public class Cue
    {
        internal Cue(string szName) { Name = szName; }

        public string Name { get; private set; }
        public bool IsPaused { get; private set; }

        public void Play() { Set(false, "play"); }
        public void Pause() { Set(true, "pause"); }
        public void Resume() { Set(false, "resume"); }
        public void Stop(AudioStopOptions options) { Set(false, "stop"); }

        void Set(bool bPaused, string szWhat)
        {
            IsPaused = bPaused;
            Host.WriteLine("sound: " + szWhat + " " + Name);
        }
    }
}
