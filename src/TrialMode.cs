/*
 * Caches the platform's trial-license flag, which starts as true. It reports when
 * Guide.IsTrialMode differs from the cache and updates the cache at the same time.
 * HandleTrialModeChanged performs the same check, and SimulateTrialMode is compiled only when
 * SIMULATETRIALMODE is defined.
 */
using Microsoft.Xna.Framework.GamerServices;
using System.Diagnostics;
namespace GameStateManagement
{
	internal class TrialMode
	{
		private static bool m_bTrialState = true;
		private static bool m_bGameHasBeenInitialized;
		public static bool IsTrialMode
		{
			get
			{
				return TrialMode.m_bTrialState;
			}
		}
		public static bool GameHasBeenInitialialilzed
		{
			get
			{
				return TrialMode.m_bGameHasBeenInitialized;
			}
			set
			{
				TrialMode.m_bGameHasBeenInitialized = value;
			}
		}
		public static bool DidTrialModeChange()
		{
			// Returns true only on the call that observes a change, so polling every frame reports
			// each flip once.
			if (TrialMode.m_bTrialState != Guide.IsTrialMode)
			{
				TrialMode.m_bTrialState = Guide.IsTrialMode;
				return true;
			}
			return false;
		}
		public static bool HandleTrialModeChanged()
		{
			return TrialMode.DidTrialModeChange();
		}
		[Conditional("SIMULATETRIALMODE")]
		public static void SimulateTrialMode()
		{
			Guide.SimulateTrialMode = true;
		}
	}
}
