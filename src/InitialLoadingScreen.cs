/*
 * Shows a fading "Loading..." text while it asks the player to pick a storage device, then hands
 * over to the dance screen. Update polls the asynchronous device selector each frame, stores the
 * chosen device in GLOBALS.StorageDevice and sets up its folder. Once a device is set and this
 * screen is fully Active, it asks LoadingScreen for the dance screen, and a flag makes sure that
 * request is made only once.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace GameStateManagement
{
    /// <summary>
    /// The first screen: shows that the game is loading, gets the storage device the
    /// options are saved on, then loads the dance screen.
    /// </summary>
    class InitialLoadingScreen : GameScreen
    {
        /// <summary>
        /// The open selector request. Null means none is pending, so the next Update starts one.
        /// </summary>
        IAsyncResult m_StorageDeviceResult;
        /// <summary>
        /// Set when the dance screen load is requested, so the updates that follow do not request
        /// it again.
        /// </summary>
        bool m_bDanceScreenLoading;

        //=================================================================================
        public InitialLoadingScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds( 0.5 );
            TransitionOffTime = TimeSpan.FromSeconds( 0.5 );
        }

        //=================================================================================
        public override void Update( GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen )
        {
            base.Update( gameTime, otherScreenHasFocus, coveredByOtherScreen );

            if ( GLOBALS.StorageDevice == null )
            {
                if ( m_StorageDeviceResult == null )
                {
                    m_StorageDeviceResult = Guide.BeginShowStorageDeviceSelector( null, null );
                }
                else if ( m_StorageDeviceResult.IsCompleted )
                {
                    GLOBALS.StorageDevice = Guide.EndShowStorageDeviceSelector( m_StorageDeviceResult );
                    HELPER.SetUpAbstractionFolder( GLOBALS.StorageDevice );
                    m_StorageDeviceResult = null;   // asked again if cancelled
                }
            }
            else if ( !m_bDanceScreenLoading && ScreenState == ScreenState.Active )
            {
                // Waiting for ScreenState.Active keeps the load from starting while this screen is
                // still transitioning on.
                m_bDanceScreenLoading = true;
                LoadingScreen.Load( ScreenManager, true, null, new DanceScreen( GLOBALS.fMainDanceMenuScaleReal ) );
            }
        }

        //=================================================================================
        public override void Draw( GameTime gameTime )
        {
            Color color = GLOBALS.FontLoadingScreenColor;
            // The alpha follows TransitionAlpha, so the text fades in and out with the screen.
            color.A = TransitionAlpha;

            SharedFonts.DrawString( ScreenManager.SpriteBatch, GLOBALS.FontLoadingScreen, "Loading...", Vector2.Zero, color, 0.5f * ScreenMath.ScaleFactorVs640(), eFontJustification.Center );
        }
    }
}
