/*
 * Keeps one SectionListManager per lightable group slot and drives them all from one shared timer.
 * Each Update adds the frame's time, and when the total reaches the description's update frequency
 * the timer restarts and every manager is told to reset. A group added later is given the current
 * description.
 */
using System;
using Microsoft.Xna.Framework;

namespace GameStateManagement
{
    /// <summary>
    /// Lights each group of lightable objects (scene models, avatars) with a SectionListManager,
    /// resetting the lights at the lighting description's update frequency.
    /// </summary>
    class LightingManager
    {
        /// <summary>
        /// Slots stay null until a group is set, and null slots are skipped.
        /// </summary>
        SectionListManager[] m_SectionListManagers = new SectionListManager[(int)LightableObjectsGroupIndex.MAX];
        LightingDesc m_LightingDesc = LightingDesc.Default;
        TimeSpan m_tsSinceReset = TimeSpan.Zero;

        public void SetNewLightableObjectsGroup( LightableObjectsGroupIndex index, ILightableObjectGroup LightableObjectGroup )
        {
            m_SectionListManagers[(int)index] = new SectionListManager( LightableObjectGroup, m_LightingDesc );
        }

        public void SetLightingDesc( LightingDesc p_LightingDesc )
        {
            m_LightingDesc = p_LightingDesc;
            // Restarting the timer makes the new speed count from now.
            m_tsSinceReset = TimeSpan.Zero;

            foreach ( SectionListManager slm in m_SectionListManagers )
            {
                if ( slm != null )
                    slm.SetLightingDesc( m_LightingDesc );
            }
        }

        public void Update( GameTime gameTime )
        {
            m_tsSinceReset += gameTime.ElapsedGameTime;

            // For example, iSpeed 3 gives 2000 / 9 ≈ 222 ms between resets.
            bool bResetTimer = m_tsSinceReset >= m_LightingDesc.tsUpdateFrequency;
            if ( bResetTimer )
                m_tsSinceReset = TimeSpan.Zero;

            foreach ( SectionListManager slm in m_SectionListManagers )
            {
                if ( slm != null )
                    slm.Update( bResetTimer, (int)m_tsSinceReset.TotalMilliseconds );
            }
        }
    }
}
