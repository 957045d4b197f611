using Microsoft.Xna.Framework;

namespace GameStateManagement
{
    enum MenuVisibilityState
    {        
        Visible,            // Fully opaque, no transitions
        Fading,             // Fading in / out
        Invisible,          // Fully transparent, no transitions
    }

    /// <summary>
    /// Assigning this struct copies all three fields, so edits to a copy stay local.
    /// </summary>
    struct MenuVisibility
    {
        public MenuVisibilityState state;
        public bool bVisible;
        public float fMenuAlpha;
    }
}
