using Microsoft.Xna.Framework;

namespace GameStateManagement
{
    /// <summary>
    /// Draws the debug message list above the screens; this build posts no debug messages.
    /// </summary>
    public class DebugMsgListComponent : DrawableGameComponent
    {
        /// <summary>
        /// Has no Update or Draw override, so it draws nothing on its own.
        /// </summary>
        public DebugMsgListComponent( Game game ) : base( game )
        {
        }
    }
}
