using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;


namespace GameStateManagement
{
    /// <summary>
    /// Carries the player who triggered an event, so handlers know who responded even when any
    /// player was accepted.
    /// </summary>
    internal class PlayerIndexEventArgs : EventArgs
    {
        PlayerIndex playerIndex;

        public PlayerIndexEventArgs(PlayerIndex playerIndex)
        {
            this.playerIndex = playerIndex;
        }


        public PlayerIndex PlayerIndex
        {
            get { return playerIndex; }
        }
    }

    /// <summary>
    /// If we receive an exception while trying to display something - say, someone is no longer signed in - then we bring
    /// up this screen to tell the user (xbox).
    /// </summary>
    class ErrorNotSignedInScreen : GameScreen
    {
        #region Fields

        string message;

        Texture2D gradientTexture;
        #endregion

        #region Events

        public event EventHandler<PlayerIndexEventArgs> Accepted;

        #endregion

        #region Initialization


        /// <summary>
        /// Constructor
        /// </summary>
        public ErrorNotSignedInScreen(string message) : this(message, true)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ErrorNotSignedInScreen(string message, bool includeUsageText)
        {
            if (includeUsageText)
            {
                // The hint goes on its own line, so it is measured and centred together with the
                // message.
                this.message = message + "\nA button: OK";
            }
            else
            {
                this.message = message;
            }

            // As a popup it leaves the screens beneath visible, and Draw dims them rather than
            // covering them.
            IsPopup = true;

            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }


        /// <summary>
        /// Loads graphics content for this screen. This uses the shared ContentManager
        /// provided by the Game class, so the content will remain loaded forever.
        /// Whenever a subsequent MessageBoxScreen tries to load this same content,
        /// it will just get back another reference to the already loaded data.
        /// </summary>
        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;
            gradientTexture = content.Load<Texture2D>("gradient");
        }


        #endregion

        #region Handle Input


        /// <summary>
        /// Responds to user input, accepting the message box.
        /// </summary>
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
                // Accepted may have no subscribers; the screen still closes either way.
                if(Accepted != null)
                {
                    Accepted(this, new PlayerIndexEventArgs(playerIndex));
                }

                // Any menu-select closes the box, whether or not a handler ran.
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
            SpriteFont font = SharedFonts.GetSpritefontFromEnum(GLOBALS.FontErrorNotSignedIn);

            // Darken down any other screens that were drawn beneath the popup.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            // Center the message text in the viewport.
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            Vector2 textSize = font.MeasureString(message);
            // Centres the text: a 1280x720 viewport with 400x60 text gives a position of (440,
            // 330).
            Vector2 textPosition = (viewportSize - textSize) / 2;

            // The background includes a border somewhat larger than the text itself.
            const int hPad = 32;
            const int vPad = 16;

            // Grows the box by hPad on each side and vPad above and below; text at (440, 330),
            // 400x60, gives (408, 314, 464, 92).
            Rectangle backgroundRectangle = new Rectangle((int)textPosition.X - hPad,
                                                          (int)textPosition.Y - vPad,
                                                          (int)textSize.X + hPad * 2,
                                                          (int)textSize.Y + vPad * 2);

            // Fade the popup alpha during transitions.
            Color color = new Color(255, 255, 255, TransitionAlpha);

            // Draw the background rectangle.
            spriteBatch.Begin();

            // The background is queued before the text inside one Begin/End, so the text is drawn
            // over it.
            spriteBatch.Draw(gradientTexture, backgroundRectangle, color);

            // Draw the message box text.
            spriteBatch.DrawString(font, message, textPosition, color);

            spriteBatch.End();
        }


        #endregion
    }
}
