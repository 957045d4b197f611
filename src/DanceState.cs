/*
 * Dance states; MAX follows Yawning, so its value, six, equals the count of real states.
 */
namespace GameStateManagement
{
	enum DanceState
	{
		Uninitialized,
		WaitingForPlay,
		WaitingForLoudness,
		Dancing,
		Paused,
		Yawning,
		MAX,
	}
}
