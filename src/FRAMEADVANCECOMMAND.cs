/*
 * Frame step command; DoNothing has value zero, so it is the default.
 */
namespace GameStateManagement
{
	public enum FRAMEADVANCECOMMAND
	{
		DoNothing,
		Forward,
		Backward,
	}
	
}
