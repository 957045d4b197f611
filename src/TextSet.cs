/*
 * One text item with its own state: m_ti holds what is drawn and m_tiAnim holds a change added to
 * it on each Update. Initialize clears both and marks the item inactive, SetText fills m_ti and
 * activates it, and Draw renders a black drop shadow followed by the text itself. Draw also
 * deactivates the item when it has moved too far off screen or grown too large, which frees its
 * slot in the shared pool.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace GameStateManagement
{
    public class TEXTSET
    {

        /// <summary>
        /// Shadow offset in logical units, turned into screen pixels in Draw.
        /// </summary>
        private const float g_fFontShadowOffsetX = 0.7f;
        private const float g_fFontShadowOffsetY = 0.7f;

        /// <summary>
        /// True while the slot holds text set by SetText; the pool uses it to find free slots.
        /// </summary>
        public bool m_bActive = false;
        public TEXTINFO m_ti;
        public TEXTINFO m_tiAnim;
        public SpriteFont[] m_Fonts;

        public TEXTSET(SpriteFont[] p_Fonts)
        {
            m_Fonts = p_Fonts;
            Initialize();
        }

        public void Initialize()
        {
            m_bActive = false;
            m_ti = new TEXTINFO();
            m_tiAnim = new TEXTINFO();

            m_ti.Initialize();
            m_tiAnim.Initialize();
        }

        public void SetText(eFonts    Font,
        string text,
        Vector2    position,
        Color      color,
        float      rotation,
        Vector2    origin,
        float      scale,
        eFontJustification    justification)
        {
            m_ti.Font = Font;
            m_ti.text = text;
            m_ti.position = position;
            m_ti.color = color;
            m_ti.rotation = rotation;
            m_ti.origin = origin;
            m_ti.scale = scale;
            m_ti.justification = justification;

            m_bActive = true;
        }

        public void SetAnimData(Vector2 position,
                                float rotation,
                                float scale)
        {
            m_tiAnim.position = position;
            m_tiAnim.rotation = rotation;
            m_tiAnim.scale = scale;
        }


        public void Update()
        {
            if (m_ti.text == "")
                return;
            
            // Combines the per-update animation data into the current state through TEXTINFO's +
            // operator.
            m_ti += m_tiAnim;//update position/orientation etc.
        }

        public void Draw(SpriteBatch spriteBatch, bool SpriteBatchBeginEnd)
        {
            SpriteFont font;
            Vector2 vRenderPosition = Vector2.Zero;

            if (m_ti.text == "")
                return;

            // Culls text more than three logical screen widths or heights from the origin, or
            // drawn at more than 30× scale.
            if (m_ti.position.X > ScreenMath.m_vLogicalScreenDims.X * 3f ||
                m_ti.position.X < -ScreenMath.m_vLogicalScreenDims.X * 3f ||
                m_ti.position.Y > ScreenMath.m_vLogicalScreenDims.Y * 3f ||
                m_ti.position.Y < -ScreenMath.m_vLogicalScreenDims.Y * 3f ||
                m_ti.scale > 30f)
            {
                m_bActive = false; //kill text far off screen as well as huge sized text
                return;
            }
            
            font = m_Fonts[(int)(m_ti.Font)];
            switch (m_ti.justification)
            {
                case eFontJustification.Center:
                    Vector2 vRealPos = ScreenMath.LogicalToScreenPoint( m_ti.position);
                    // Half the measured size in pixels, scaled, is subtracted so the text's centre
                    // lands on the converted point.
                    Vector2 position = font.MeasureString(m_ti.text) / 2f;
                    vRenderPosition = vRealPos - position * m_ti.scale;
                    break;
                case eFontJustification.Left:
                    vRenderPosition = ScreenMath.LogicalToScreenPoint(m_ti.position);
                    break;
            }

            Vector2 fontOriginShadow = new Vector2(g_fFontShadowOffsetX, g_fFontShadowOffsetY);
            fontOriginShadow.X = ScreenMath.LogicalToScreenSize(fontOriginShadow.X);
            fontOriginShadow.Y = ScreenMath.LogicalToScreenSize(fontOriginShadow.Y);

            // When false, the caller must already have called Begin on spriteBatch and must call
            // End itself.
            if (SpriteBatchBeginEnd)
                spriteBatch.Begin();
            Color shadowColor = Color.Black;
            // The shadow takes the text's alpha, so it fades along with the text.
            shadowColor.A = m_ti.color.A;
                // The shadow is drawn first so the main text covers it, leaving only the offset
                // edge visible.
                spriteBatch.DrawString(font, m_ti.text, vRenderPosition + fontOriginShadow, shadowColor, m_ti.rotation, m_ti.origin, m_ti.scale, SpriteEffects.None, 0);
                spriteBatch.DrawString(font, m_ti.text, vRenderPosition, m_ti.color, m_ti.rotation, m_ti.origin, m_ti.scale, SpriteEffects.None, 0);
            if (SpriteBatchBeginEnd)
                spriteBatch.End();
        }

    }            
}
