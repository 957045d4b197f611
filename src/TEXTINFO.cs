using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameStateManagement
{
    /// <summary>
    /// One string to draw, or (in TEXTSET's m_tiAnim) how much it moves, turns and grows each update.
    /// </summary>
    public struct TEXTINFO
    {
        public eFonts Font;
        public string text;
        public Vector2 position;
        public Color color;
        public float rotation;
        public Vector2 origin;
        public float scale;
        public eFontJustification justification;

        /// <summary>
        /// Scale starts at 0, so text is invisible until a scale is set; on an animation step the
        /// zeros mean no movement.
        /// </summary>
        public void Initialize()
        {
            Font = eFonts.Miramonte_Bold;
            text = "";
            position = Vector2.Zero;
            color = Color.White;
            rotation = 0.0f;
            origin = Vector2.Zero;
            scale = 0.0f;
            justification = eFontJustification.Left;
        }

        // applies an animation step: position, rotation and scale move by the step's amounts
        public static TEXTINFO operator +( TEXTINFO ti, TEXTINFO tiAnim )
        {
            // Font, text, color, origin and justification of the step are ignored; ti keeps its
            // own.
            ti.position += tiAnim.position;
            ti.rotation += tiAnim.rotation;
            ti.scale += tiAnim.scale;
            return ti;
        }
    }
}
