using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace GameStateManagement
{
    /// <summary>
    /// Plain draw record with no initializer; unset fields are zero or null.
    /// </summary>
    internal struct TEXTITEM
	{
		public Vector2	vPos;		// Position to begin rendering
		public float	fSize;
		public eFonts	font;
		public eFontJustification eJust;
		public string	szText;		// Text string to draw
	}
}
