/*
 * Two-value public enum; WIN has value zero, so it is the default.
 */
namespace GameStateManagement
{
	public enum GDMTTYPE
	{
		WIN,
		WINREF,
	};

}
