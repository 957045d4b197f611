#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace GameStateManagement
{
    /// <summary>
    /// The background screen sits behind the loading screens and fills the screen
    /// with the menu background until the dance floor takes over.
    /// </summary>
    class BackgroundScreen : GameScreen
    {
        //=================================================================================
        public BackgroundScreen()
        {
            // Half-second fades in and out.
            TransitionOnTime = TimeSpan.FromSeconds( 0.5 );
            TransitionOffTime = TimeSpan.FromSeconds( 0.5 );
        }

        //=================================================================================
        public override void Draw( GameTime gameTime )
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;

            spriteBatch.Begin();
            // TransitionAlpha drives the alpha, so the background fades with the screen
            // transition. The full-viewport rectangle stretches the texture to any screen size.
            spriteBatch.Draw( SharedGraphics.m_MenuBackground, new Rectangle( 0, 0, viewport.Width, viewport.Height ), new Color( 255, 255, 255, TransitionAlpha ) );
            spriteBatch.End();
        }
    }
}
