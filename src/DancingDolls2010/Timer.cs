using System;
using System.Diagnostics;

namespace GameStateManagement
{
	public class Timer2
	{
        Stopwatch st = new Stopwatch();

		public Timer2()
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
