/*
 * Screen lifecycle states; TransitionOn has value zero, so an unassigned field starts there.
 */
using Microsoft.Xna.Framework;

namespace  GameStateManagement
{
	
	public enum ScreenState
    {
        TransitionOn,
        Active,
        TransitionOff,
        Hidden,
    }
}
