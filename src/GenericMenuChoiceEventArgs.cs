/*
 * Two EventArgs types report a menu choice: GenericMenuChoiceEventArgs carries one chosen index
 * and NestedMenuChoiceEventArgs a list of indices, each with an optional player index and an
 * optional caller object. SharedSounds wraps one static XACT audio engine, sound bank and set of
 * wave banks. LoadContent must run before cues play; until then PlayCue does nothing and GetCue
 * returns null. Unload disposes everything and clears the loaded flag so a later LoadContent can
 * start again.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
#endregion

namespace GameStateManagement
{
    class GenericMenuChoiceEventArgs : EventArgs
    {
        int _iChoiceIndex;
        PlayerIndex? _playerIndex;
        object _Tag;

        public GenericMenuChoiceEventArgs(PlayerIndex? playerIndex, int iChoiceIndex, object tag)
        {
            _playerIndex = playerIndex;
            _iChoiceIndex = iChoiceIndex;
            _Tag = tag;
        }

        /// <summary>
        /// Leaves UserObject null.
        /// </summary>
        public GenericMenuChoiceEventArgs(PlayerIndex? playerIndex, int iChoiceIndex) : this(playerIndex, iChoiceIndex, null)
        {

        }

        public PlayerIndex? PlayerIndex
        {
            get { return _playerIndex; }
        }

        public int ChoiceIndex
        {
            get { return _iChoiceIndex; }
        }
        
        public object UserObject
        {
            get { return _Tag; }
        }
    }


    class NestedMenuChoiceEventArgs : EventArgs
    {
        System.Collections.Generic.List<int> _iChoiceIndices;
        PlayerIndex? _playerIndex;
        object _Tag;

        public NestedMenuChoiceEventArgs(PlayerIndex? playerIndex, System.Collections.Generic.List<int> iChoiceIndices, object tag)
        {
            _playerIndex = playerIndex;
            _Tag = tag;
            // The list is kept by reference, so changes the caller makes afterwards show up in
            // ChoiceIndices.
            _iChoiceIndices = iChoiceIndices;
        }

        /// <summary>
        /// Takes a non-nullable PlayerIndex, which converts implicitly to the nullable field, and
        /// leaves UserObject null.
        /// </summary>
        public NestedMenuChoiceEventArgs(PlayerIndex playerIndex, System.Collections.Generic.List<int> iChoiceIndices) : this(playerIndex, iChoiceIndices, null)
        {

        }

        public PlayerIndex? PlayerIndex
        {
            get { return _playerIndex; }
        }

        public System.Collections.Generic.List<int> ChoiceIndices
        {
            get { return _iChoiceIndices; }
        }

        public object UserObject
        {
            get { return _Tag; }
        }
    }


    class SharedSounds
    {
        //XACT-related members, only one instance
        //should be used through the whole game, hence
        //the static instances.
        static Microsoft.Xna.Framework.Audio.AudioEngine m_Engine;
        static Microsoft.Xna.Framework.Audio.SoundBank m_SoundBank;
        static Microsoft.Xna.Framework.Audio.WaveBank[] m_WaveBank;
        /// <summary>
        /// LoadContent creates one wave bank per path, in this order, and Unload disposes them by
        /// the same index.
        /// </summary>
        static string[] m_szWaveBanks = new string[] { @"Content\XACT\Music.xwb", @"Content\XACT\SoundEffects.xwb" };
        static bool m_bContentLoaded = false;


        public static void Initialize()
        {
        }


        public static void LoadContent(Microsoft.Xna.Framework.Content.ContentManager ContentManager)
        {
            // The engine comes first because the sound bank and each wave bank are constructed
            // against it.
            m_Engine = new Microsoft.Xna.Framework.Audio.AudioEngine(@"Content\XACT\Dance.xgs");

            m_SoundBank = new Microsoft.Xna.Framework.Audio.SoundBank(m_Engine, @"Content\XACT\All.xsb");

            m_WaveBank = new Microsoft.Xna.Framework.Audio.WaveBank[m_szWaveBanks.Length];
            for (int i = 0; i < m_szWaveBanks.Length; i++ )
            {
                m_WaveBank[i] = new Microsoft.Xna.Framework.Audio.WaveBank(m_Engine, m_szWaveBanks[i]);
            }
            m_bContentLoaded = true;
        }


        public static void PlayCue(string szCue)
        {
            // Silently skips playback before LoadContent or after Unload.
            if (!m_bContentLoaded)
                return;

            m_SoundBank.PlayCue(szCue);
        }


        public static Microsoft.Xna.Framework.Audio.Cue GetCue(string szCue)
        {
            // Callers get null rather than a cue until content is loaded, so they must check the
            // result.
            if (!m_bContentLoaded)
                return null;

            //returns the cue object itself
            return m_SoundBank.GetCue(szCue);
        }


        public static void Unload()
        {
            // A second Unload returns here because the flag is already false.
            if (!m_bContentLoaded)
                return;

            // this needs to be done for the WaveBanks
            for (int i=0; i < m_szWaveBanks.Length; i++)
            {
                m_WaveBank[i].Dispose();
            }

            // Wave banks are disposed before the sound bank and engine they were created from.
            m_SoundBank.Dispose();
            m_Engine.Dispose();
            m_SoundBank = null;
            m_Engine = null;
            m_bContentLoaded = false;
        }


        /// <summary>
        /// Unlike PlayCue, this and SetGlobalVariable do not check m_bContentLoaded, so they need
        /// LoadContent to have run; m_Engine is null otherwise.
        /// </summary>
        public static float GetGlobalVariable(string name)
        {
            return m_Engine.GetGlobalVariable(name);
        }

        public static void SetGlobalVariable(string name, float value)
        {
            m_Engine.SetGlobalVariable(name, value);
        }
    }
}
