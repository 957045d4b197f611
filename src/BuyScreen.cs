using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GameStateManagement;

using Microsoft.Xna.Framework.Content;

namespace GameStateManagement
{
    /// <summary>
    ///  Buy-Marketplace screen.
    /// </summary>
    class BuyScreen : DisplayXMLScreen
    {
        #region States

        /// <summary>
        /// Select opens the marketplace guide, then the screen waits for the guide to appear and
        /// close again. After it closes, a trial game goes back to waiting for input and a full
        /// game leaves the screen.
        /// </summary>
        private enum BuyScreenState
        {
            WaitingForButtonPress = 0,
            WaitingForGuideUp = 1,
            WaitingForGuideDown = 2,
            Exitting = 3
        }

        #endregion

        #region Initialization

        private BuyScreenState m_BuyScreenState;

        public BuyScreen()
            : base("Content/XML/BuyScreen.XML")
        {
        }

        public override void LoadContent()
        {
            base.LoadContent();
        }

#endregion

        #region Handle Input

        /// <summary>
        /// Responds to user input, opening the marketplace or
        /// cancelling the screen.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // Input is read only while waiting for a button press. This keeps the guide from being
            // reopened, and the screen from exiting twice, while a purchase or exit is under way.
            if (m_BuyScreenState == BuyScreenState.WaitingForButtonPress)
            {
                PlayerIndex playerIndex;

                // Selecting opens the marketplace; cancelling leaves the screen.
                if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
                {
                    // When the marketplace can't be shown, the state stays WaitingForButtonPress,
                    // so the player can try again from another controller.
                    if (HELPER.ShowMarketplaceUIForSignedInGamerOrNot(playerIndex))
                    {
                        // First wait for the guide to report visible. If the closed-guide check
                        // ran straight away, it could see the guide not yet open and end the
                        // purchase early.
                        m_BuyScreenState = BuyScreenState.WaitingForGuideUp;
                    }
                    else
                    {
                        ScreenManager.AddScreen(new MessageBoxScreen("Sorry, this controller's profile\ncannot purchase content"), playerIndex);
                    }
                }
                else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
                {
                    m_BuyScreenState = BuyScreenState.Exitting;
                    ExitScreen();
                }
            }

        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Updates the state of the screen given amount of elapsed time since last update. Here all we do is manage the marketplace screen state.
        /// </summary>
        /// <param name="gameTime">Time elapsed since last update.</param>
        /// <param name="otherScreenHasFocus">Whether a higher screen has focus.</param>
        /// <param name="coveredByOtherScreen">Whether this screen is covered by another.</param>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            switch (m_BuyScreenState)
            {
                case BuyScreenState.WaitingForButtonPress:
                    break;
                case BuyScreenState.WaitingForGuideUp:
                    if (Guide.IsVisible)
                    {
                        m_BuyScreenState = BuyScreenState.WaitingForGuideDown;
                    }
                    break;
                case BuyScreenState.WaitingForGuideDown:
                    if (!Guide.IsVisible)
                    {
                        // Still in trial mode after the guide closes means nothing was bought, so
                        // the screen asks again instead of exiting.
                        if (Guide.IsTrialMode)
                        {
                            m_BuyScreenState = BuyScreenState.WaitingForButtonPress;
                        }
                        else
                        {
                            m_BuyScreenState = BuyScreenState.Exitting;
                            ExitScreen();
                        }
                    }
                    break;
            }

            // base.Update runs in every state so transitions keep advancing.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        /// <summary>
        /// Draws the screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
        }

        #endregion
    }
}
