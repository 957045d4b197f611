using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GameStateManagement
{
    /// <summary>
    /// The controls screen is brought up over the top of the current
    /// screen and shows an image of the controls until a button is pressed.
    /// </summary>
    internal class ShowControlsScreen : MenuScreen
    {
        #region Fields

        Texture2D m_Tex;
        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public ShowControlsScreen(Texture2D tex) : base("Controls", GLOBALS.fMenuDefaultTitleScale, 1f, GLOBALS.DefaultFontJustification)
        {
            m_Tex = tex;

            // The screen shows an image rather than options; this single placeholder is the only
            // menu entry.
            MenuEntry dummyEntry = new MenuEntry("Dummy");
            MenuEntries.Add(dummyEntry);
        }

        /// <summary>
        /// Load graphics content for the screen.
        /// </summary>
        public override void LoadContent()
        {
        }

        /// <summary>
        /// Unload graphics content for the screen.
        /// </summary>
        public override void UnloadContent()
        {
        }
        #endregion
        #region Handle Input

        /// <summary> 
        /// Updates the menu.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        /// <summary>
        /// Handles user input.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // The button tests run before base.HandleInput, so A, B, X, Y, Start or Back from the
            // controlling player closes the screen and the base menu never also sees that press.
            // playerIndex only receives the out value.
            PlayerIndex playerIndex;


            // Look up inputs
            if (input.IsNewButtonPress(Buttons.A, ControllingPlayer, out playerIndex) || 
                input.IsNewButtonPress(Buttons.B, ControllingPlayer, out playerIndex) ||
                input.IsNewButtonPress(Buttons.X, ControllingPlayer, out playerIndex) ||
                input.IsNewButtonPress(Buttons.Y, ControllingPlayer, out playerIndex) ||
                input.IsNewButtonPress(Buttons.Start, ControllingPlayer, out playerIndex) ||
                input.IsNewButtonPress(Buttons.Back, ControllingPlayer, out playerIndex))
            {
                ExitScreen();
                // Returning skips base.HandleInput for the screen that is exiting.
                return;
            }

            base.HandleInput(input);
        }


        void DrawStuffs(GameTime gameTime)
        {

        }

        #endregion

        #region Draw
        /// <summary>
        /// Draws the menu.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = this.ScreenManager.SpriteBatch;

            // fade back
            this.ScreenManager.FadeBackBufferToBlack(this.TransitionAlpha);

            // TransitionAlpha runs 0 to 255, so this maps it to 0 to 1.
            float fArTransitionPos = TransitionAlpha / 255f;
            // The image slides in from the left as the screen transitions in: alpha 0 gives x =
            // -512, alpha 128 gives about -255, and alpha 255 gives 0.
            Vector2 vPos = new Vector2(-512 * (1 - fArTransitionPos), 0);

            spriteBatch.Begin();

            HELPER.DrawSprite(spriteBatch, m_Tex, ScreenMath.m_vLogicalScreenDims.X, vPos, 0, SpriteEffects.None, Color.White);

            spriteBatch.End();
        }
        #endregion
    }
}
