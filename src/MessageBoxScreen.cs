#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion

namespace GameStateManagement
{
    /// <summary>
    /// A popup message box screen, used to display "are you sure?"
    /// confirmation messages.
    /// </summary>
    class MessageBoxScreen : GameScreen
    {
        #region Fields
        string message;
        bool m_bDisplayYesNoButtons;
        Texture2D texBackground;
        Texture2D texBackgroundWhite;
        
        #endregion

        #region Events
        public event EventHandler<PlayerIndexEventArgs> Accepted;
        public event EventHandler<PlayerIndexEventArgs> Cancelled;
        #endregion

        #region Initialization
        public MessageBoxScreen(string message, bool bDisplayYesNoButtons)
        {
            this.message = message;
            // The screen only dims what was drawn beneath it, so lower screens stay visible.
            IsPopup = true;

            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);

            m_bDisplayYesNoButtons = bDisplayYesNoButtons;
        }

        /// <summary>
        /// This variant has no Yes/No glyphs.
        /// </summary>
        public MessageBoxScreen(string message)
            : this(message, false)
        {
            
        }

        #endregion

        #region Handle Input
        public override void LoadContent()
        {
            // These are shared textures, so nothing is loaded here.
            texBackground = SharedGraphics.m_Black;
            texBackgroundWhite = SharedGraphics.m_White;
        }


        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            // We pass in our ControllingPlayer, which may either be null (to
            // accept input from any player) or a specific index. If we pass a null
            // controlling player, the InputState helper returns to us which player
            // actually provided the input. We pass that through to our Accepted and
            // Cancelled events, so they can tell which player triggered them.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                // The event fires before ExitScreen, and select wins if both inputs are present.
                if (Accepted != null)
                    Accepted(this, new PlayerIndexEventArgs(playerIndex));

                ExitScreen();
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                if (Cancelled != null)
                    Cancelled(this, new PlayerIndexEventArgs(playerIndex));

                ExitScreen();
            }
        }
        #endregion

        #region Draw
        /// <summary>
        /// Draws the message box.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = SharedFonts.GetSpritefontFromEnum(GLOBALS.FontMessageBoxScreen);

            // Darken down any other screens that were drawn beneath the popup.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            // Center the message text in the viewport.
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            // This scale must match the DrawString scale, or the centring will drift.
            Vector2 textSize = font.MeasureString(message) * GLOBALS.fMessageBoxScale * ScreenMath.ScaleFactorVs640();
            Vector2 textPosition = (viewportSize - textSize) / 2;

            // The background includes a border somewhat larger than the text itself.
            const int hPad = 32;
            const int vPad = 32;

            // The white rectangle extends 32 pixels past the text on each side. The black one,
            // drawn over it, extends 16, which leaves a 16-pixel white frame. For text 200×40 at
            // (220,220), the white rectangle is (188,188,264,104) and the black one is
            // (204,204,232,72).
            Rectangle backgroundRectangle = new Rectangle((int)textPosition.X - hPad,
                                                          (int)textPosition.Y - vPad,
                                                          (int)textSize.X + hPad * 2,
                                                          (int)textSize.Y + vPad * 2);

            Rectangle fgRectangle = new Rectangle((int)textPosition.X - hPad/2,
                                                          (int)textPosition.Y - vPad/2,
                                                          (int)textSize.X + hPad,
                                                          (int)textSize.Y + vPad);

            // Fade the popup alpha during transitions.
            Color color = new Color(255, 255, 255, TransitionAlpha);

            spriteBatch.Begin();

            spriteBatch.Draw(texBackgroundWhite, backgroundRectangle, color);
            spriteBatch.Draw(texBackground, fgRectangle, color);
            spriteBatch.DrawString(font, message, textPosition, color, 0f, Vector2.Zero,
                                    GLOBALS.fMessageBoxScale * ScreenMath.ScaleFactorVs640(), SpriteEffects.None, 0);

            // draw buttons
            if (m_bDisplayYesNoButtons)
            {
                HELPGLYPHS HelpGlyphs = new HELPGLYPHS();
                HelpGlyphs.Add(SharedGraphics.m_texButtonA, "Yes");
                HelpGlyphs.Add(SharedGraphics.m_texButtonB, "No");
                HelpGlyphs.fButtonSize = 10.5f;
                HelpGlyphs.fHelpTextScale = 0.3f;
                HelpGlyphs.vStartPositionAdjustment = Vector2.Zero;
                // The glyphs are drawn inside the same Begin/End as the box.
                HELPER.DrawHelpGlyphs(spriteBatch, HelpGlyphs, 255f, false);
            }

            spriteBatch.End();
        }
        #endregion
    }
}
