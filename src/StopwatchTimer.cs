/*
 * Wraps a Stopwatch that starts on construction; Start resets and restarts it, and both getters
 * report time since the last start.
 */
using System;
using System.Diagnostics;

namespace GameStateManagement
{
	public class StopwatchTimer
	{
        Stopwatch st = new Stopwatch();

		public StopwatchTimer()
		{
			st.Reset();
			st.Start();
		} 
		public void Start()
		{
			st.Reset();
			st.Start();
		}
		public TimeSpan GetElapsed()
		{
			return st.Elapsed;
		}
        public int GetElapsedMS()
        {
            return (int)st.ElapsedMilliseconds;
        }
    }
}
