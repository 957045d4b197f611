/*
 * Pairs a gamepad button with a texture in two public fields, both set by the constructor without
 * checks.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;


namespace GameStateManagement
{
    class ButtonAndBitmap
    {
        public Buttons  Button;
        public Texture2D Bitmap;

        public ButtonAndBitmap(Buttons p_Button, Texture2D p_Bitmap)
        {
            Button = p_Button;
            Bitmap = p_Bitmap;
        }
    }
}
