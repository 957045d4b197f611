/*
 * Plain data holder for a bar: fill percentage, bar size, background colour and solid fill colour,
 * each copied from the constructor into a public field.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameStateManagement
{
    class MENUENTRYISBAR
    {
        public float fPercentage;

        public Vector2 vBarSize;

        public Color BackgroundColor;

        public Color SolidColor;

        public MENUENTRYISBAR( float p_fPercentage, Vector2 p_vBarSize, Color p_BackgroundColor, Color p_SolidColor)
        {
            fPercentage = p_fPercentage;
            vBarSize = p_vBarSize;
            BackgroundColor = p_BackgroundColor;
            SolidColor = p_SolidColor;
        }
    }
}
