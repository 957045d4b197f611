/*
 * Tracks whether a menu is visible, fading or hidden, and turns that into an alpha value. The
 * states run one way, Visible to Fading to Invisible, and are driven by one timer in milliseconds.
 * Callers set the state, call Update regularly to advance it, and read GetInfo for the alpha and
 * visibility. Fading starts only when AutoFadeOut is on and the visible delay has passed.
 */
using Microsoft.Xna.Framework;

namespace GameStateManagement
{
    class MENUVISIBILITYSTATE
    {
        private MenuVisibilityState m_state;
        /// <summary>
        /// In milliseconds, compared against the timer's elapsed time while Visible.
        /// </summary>
        private int m_iDelayBeforeFading;
        /// <summary>
        /// In milliseconds; the fade alpha falls linearly over this span.
        /// </summary>
        private int m_iFadeDuration;
        private bool m_bAutoFadeOut;
        /// <summary>
        /// Restarted on entering Visible and on entering Fading, so it always measures time in the
        /// current state.
        /// </summary>
        private Timer m_Timer = new Timer();

        //=================================================================================
        public bool AutoFadeOut 
        {
            get
            {
                return m_bAutoFadeOut;
            }
            set
            {
                m_bAutoFadeOut = value;
            }
        }

        //=================================================================================
        public MENUVISIBILITYSTATE( int iDelayBeforeFading, int iFadeDuration )
        {
            // Both durations are only stored here; no timing starts until SetState or Update acts
            // on them.
            m_iDelayBeforeFading = iDelayBeforeFading;
            m_iFadeDuration = iFadeDuration;
        }

        //=================================================================================
        public void SetState( MenuVisibilityState p_state )
        {
            switch ( p_state )
            {
            case MenuVisibilityState.Visible:
                m_state = MenuVisibilityState.Visible;
                // Restarting the timer makes the delay before fading count from this call.
                m_Timer.Start();
                break;

            case MenuVisibilityState.Invisible:
                m_state = MenuVisibilityState.Invisible;
                break;

            case MenuVisibilityState.Fading:
                break;
            }
        }

        //=================================================================================
        public MenuVisibility GetInfo()
        {
            MenuVisibility info = new MenuVisibility();

            switch ( m_state )
            {
            case MenuVisibilityState.Visible:
                info.fMenuAlpha = 1.0f;
                info.bVisible = true;
                break;

            case MenuVisibilityState.Fading:
                // Alpha falls from 1 to 0 over the fade; e.g. with a 500 ms duration, 250 ms
                // elapsed gives 0.5, and 600 ms gives -0.2, which is clamped to 0.
                info.fMenuAlpha = 1.0f - (float)m_Timer.GetElapsedMS() / (float)m_iFadeDuration;
                info.fMenuAlpha = MathHelper.Clamp( info.fMenuAlpha, 0.0f, 1.0f);
                info.bVisible = true;
                break;

            case MenuVisibilityState.Invisible:
                info.fMenuAlpha = 0.0f;
                info.bVisible = false;
                break;
            }

            // The state is copied into the result so callers get alpha and state from one call.
            info.state = m_state;

            return info;
        }

        //=================================================================================
        public MenuVisibilityState GetState()
        {
            return m_state;
        }

        //=================================================================================
        public void Update()
        {
            switch ( m_state )
            {
            case MenuVisibilityState.Visible:
                // Without AutoFadeOut the menu stays Visible however long the delay has passed.
                if ( ( AutoFadeOut ) && ( m_Timer.GetElapsedMS() > m_iDelayBeforeFading ) )
                {
                    m_state = MenuVisibilityState.Fading;
                    // The timer is restarted so the fade alpha in GetInfo counts from the start of
                    // the fade.
                    m_Timer.Start();
                }

                break;

            case MenuVisibilityState.Fading:
                // The move to Invisible waits for Update, so GetInfo can report a clamped alpha of
                // 0 while the state is still Fading.
                if ( m_Timer.GetElapsedMS() > m_iFadeDuration )
                {
                    m_state = MenuVisibilityState.Invisible;
                }

                break;

            case MenuVisibilityState.Invisible:
                break;
            }
        }
    }
}
