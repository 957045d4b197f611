namespace GameStateManagement
{
    /// <summary>
    /// A camera move that runs for a set time: the lerp value goes from 0 to 1 over it.
    /// </summary>
    public class CameraMoveBase
    {
        Timer m_Timer = new Timer();
        int m_iDurationMS;

        protected void Initiate( int iDurationMS )
        {
            m_iDurationMS = iDurationMS;
            m_Timer.Start();
        }

        protected float GetLerpValue()
        {
            // A duration of zero or less counts as finished at once and avoids dividing by zero.
            if ( m_iDurationMS <= 0 )
                return 1.0f;

            float fLerp = (float)m_Timer.GetElapsedMS() / m_iDurationMS;
            // For example, 500 ms into a 1000 ms move gives 0.5. Past the end, the value stays at
            // 1.
            return fLerp > 1.0f ? 1.0f : fLerp;
        }

        public bool IsCameraMoveDone()
        {
            return GetLerpValue() >= 1.0f;
        }
    }
}
