/*
 * Builds and runs the game shell. The constructor first parses the command line into
 * GLOBALS.TestParams, since InitGraphics reads them to choose the graphics device type and the
 * back buffer size. It then adds the gamer services, screen manager, debug text, error and test
 * executor components, and queues the first two screens. Initialize publishes the content manager
 * and graphics device through GLOBALS, copies the low- or high-resolution layout values into the
 * "Real" globals, and sets up ScreenMath with a logical width of 200. Draw clears to black before
 * the components draw.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
using GameStateManagement;

namespace GameStateManagement
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class GameStateManagementGame : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Wraps the graphics device manager so the reference-rasterizer case can be told apart
        /// from the normal one.
        /// </summary>
        GraphicsDeviceManagerManager    m_GDMManager;
        ScreenManager                   m_screenManager;

        /// <summary>
        /// Set once in InitGraphics and used only there, to choose the back buffer size.
        /// </summary>
        bool                            m_bIsWidescreen;

        /// <summary>
        /// The main game constructor.
        /// </summary>
        public GameStateManagementGame( string [] szArgs )      
        {
            Content.RootDirectory = "Content";

            GLOBALS.TestSettingsManager = new TESTSETTINGSMANAGER();
            // Must run before InitGraphics, which reads m_bUseRefRast from the parameters stored
            // here.
            GLOBALS.TestSettingsManager.ParseAndStoreCommandLineParams( szArgs );
            GLOBALS.TestParams = GLOBALS.TestSettingsManager.GetTestParams();

            // Create the Xbox LIVE components
            Components.Add(new GamerServicesComponent(this));

            // Runs in the constructor so the preferred back buffer size is set before the device
            // is created.
            InitGraphics();

            // Create the screen manager component.
            m_screenManager = new ScreenManager(this);
            // The screen manager draws first; the debug component's DrawOrder of 1 puts its text
            // above every screen.
            m_screenManager.DrawOrder = 0;
            Components.Add(m_screenManager);

            // Create debug message screen component.
            GLOBALS.g_DebugScreenTextComponent = new DebugMsgListComponent( this );
            GLOBALS.g_DebugScreenTextComponent.DrawOrder = 1; // Debug messages are drawn above the screens
            GLOBALS.g_ErrorComponent = new ErrorComponent(this);

            Components.Add(GLOBALS.g_DebugScreenTextComponent);
            Components.Add(GLOBALS.g_ErrorComponent);

            // Load initial screens
            m_screenManager.AddScreen( new BackgroundScreen(), null);
            // Screens added later sit on top, so the loading screen covers the background screen.
            m_screenManager.AddScreen( new InitialLoadingScreen(), null);

            // Receives the same settings manager that parsed the command line.
            GLOBALS.TestExecutorComponent = new TestExecutorComponent( this, GLOBALS.TestSettingsManager );
            Components.Add ( GLOBALS.TestExecutorComponent );
        }

        private void InitGraphics()
        {
            // A reference rasterizer is chosen only when the test parameters request it.
            GDMTTYPE GraphicsDeviceType = GLOBALS.TestParams.m_bUseRefRast ? GDMTTYPE.WINREF : GDMTTYPE.WIN;

            m_GDMManager = new GraphicsDeviceManagerManager( this, GraphicsDeviceType );

            // Display ratios above 1.5 count as widescreen; e.g. 1920×1080 gives 1.78 (wide),
            // while 1280×1024 gives 1.25 (not).
            float fWideScreenWidthToHeightRatioThreshold = 1.50f;  // 1.33 = 640/480, generic screen, can always up res to 1.78
            GraphicsAdapter DefaultAdapter = GraphicsAdapter.DefaultAdapter;

            DisplayMode dm = DefaultAdapter.CurrentDisplayMode;
            float ratio = (float)dm.Width / (float)DefaultAdapter.CurrentDisplayMode.Height;

            // If we're ona PC with a 16 : 9 monitor, it's widescreen.
            if ( ratio > fWideScreenWidthToHeightRatioThreshold )
            {
                m_bIsWidescreen = true;
            }
            else
            {
                m_bIsWidescreen = false;
            }

            // All xbox 360s are 16 : 9
            if ( DefaultAdapter.IsWideScreen )
            {
                // The adapter's own widescreen flag overrides a low ratio; it can only turn
                // widescreen on, never off.
                m_bIsWidescreen = true;
            }

            // Widescreen displays get the high-resolution back buffer size, others the
            // low-resolution one.
            if ( m_bIsWidescreen )
            {
                m_GDMManager.SetPreferredBackBufferSizes( GLOBALS.iHighResBBWidth, GLOBALS.iHighResBBHeight );
            }
            else
            {
                m_GDMManager.SetPreferredBackBufferSizes( GLOBALS.iLowResBBWidth, GLOBALS.iLowResBBHeight );
            }
        }

        /// <summary>
        /// Initializes the game manager.
        /// </summary>
        protected override void Initialize()
        {
            // Must be set before SharedFonts.Initialize, which receives it.
            GLOBALS.ContentManager = Content;

            SharedFonts.Initialize( GLOBALS.ContentManager );

            // The graphics device is read from m_GDMManager only after this call.
            base.Initialize();

            // Make device available globally
            GLOBALS.GraphicsDevice = m_GDMManager.GraphicsDevice;         

			Guide.NotificationPosition = NotificationPosition.TopRight;             

            AvatarWrapperCustom.Initialize( GLOBALS.GraphicsDevice, Content );

            GLOBALS.SharedGraphics = new SharedGraphics();
            GLOBALS.SharedGraphics.Initialize();

            // Chooses one set of menu scales, text sizes and logo position for the whole game from
            // the resolution test in HELPER.LowRes.
            if ( HELPER.LowRes() )
            {
                GLOBALS.fMainDanceMenuScaleReal = GLOBALS.fMainDanceMenuScaleLoRes;
                
                GLOBALS.fHelpTextSizeReal = GLOBALS.fHelpTextSizeLoRes;

                GLOBALS.fDanceChoicesMenuScaleReal = GLOBALS.fDanceChoicesMenuScaleLoRes;

                GLOBALS.fAddAvatarMenuScaleReal = GLOBALS.fAddAvatarMenuScaleLoRes;

                GLOBALS.fPopupChoicesMenuScaleReal = GLOBALS.fPopupChoicesMenuScaleLoRes;
                GLOBALS.fSettingsMenuScaleReal = GLOBALS.fSettingsMenuScaleLoRes;

                GLOBALS.fBrowseMusicScaleReal = GLOBALS.fBrowseMusicScaleLoRes;
                GLOBALS.fOverlayTextSizeReal = GLOBALS.fOverlayTextSizeLoRes;
                GLOBALS.vLogoPosReal = GLOBALS.vLogoPosLoRes;
                GLOBALS.fStartTextSizeReal = GLOBALS.fStartTextSizeLoRes;
            }
            else
            {
                GLOBALS.fMainDanceMenuScaleReal = GLOBALS.fMainDanceMenuScaleHiRes;

                GLOBALS.fHelpTextSizeReal = GLOBALS.fHelpTextSizeHiRes;

                GLOBALS.fDanceChoicesMenuScaleReal = GLOBALS.fDanceChoicesMenuScaleHiRes;

                GLOBALS.fAddAvatarMenuScaleReal = GLOBALS.fAddAvatarMenuScaleHiRes;

                GLOBALS.fPopupChoicesMenuScaleReal = GLOBALS.fPopupChoicesMenuScaleHiRes;
                GLOBALS.fSettingsMenuScaleReal = GLOBALS.fSettingsMenuScaleHiRes;

                GLOBALS.fBrowseMusicScaleReal = GLOBALS.fBrowseMusicScaleHiRes;
                GLOBALS.fOverlayTextSizeReal = GLOBALS.fOverlayTextSizeHiRes;
                GLOBALS.vLogoPosReal = GLOBALS.vLogoPosHiRes;
                GLOBALS.fStartTextSizeReal = GLOBALS.fStartTextSizeHiRes;
            }

            float fAspectRatio = (float)m_GDMManager.PreferredBackBufferWidth / (float)m_GDMManager.PreferredBackBufferHeight;
            // The logical screen is always 200 units wide and as tall as the aspect ratio allows;
            // e.g. 1280×720 gives 200/1.778 = 112.5, and 640×480 gives 150.
            GLOBALS.fLogicalScreenHeight = 200.0f / fAspectRatio;
            // Maps the logical 200-wide space onto the actual viewport size in pixels.
            ScreenMath.Init( 200.0f, GLOBALS.fLogicalScreenHeight, m_GDMManager.GraphicsDevice.Viewport.Width, m_GDMManager.GraphicsDevice.Viewport.Height );
        }


        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            // Clears every frame before base.Draw lets the components draw.
            m_GDMManager.GraphicsDevice.Clear(Microsoft.Xna.Framework.Graphics.Color.Black);

            base.Draw(gameTime);
        }
    }
}
