/*
 * Measures wall-clock time since the last Start, using UtcNow; the constructor starts it.
 */
using System;

namespace GameStateManagement
{
    public class Timer
    {
        private DateTime m_dtStart;

        public Timer()
        {
            Start();
        }

        public void Start()
        {
            m_dtStart = System.DateTime.UtcNow;
        }

        public TimeSpan GetElapsed()
        {
            TimeSpan tsElapsed = DateTime.UtcNow - m_dtStart;
            return tsElapsed;
        }

        public int GetElapsedMS()
        {
            // The cast truncates toward zero; e.g. 1234.9 ms elapsed returns 1234.
            return (int)(GetElapsed().TotalMilliseconds);
        }
    }
}
