using Microsoft.Xna.Framework;
using XSI_XNA_Runtime;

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
