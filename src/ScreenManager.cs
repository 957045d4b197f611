#region Using Statements
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace GameStateManagement
{
    /// <summary>
    /// The screen manager is a component which manages one or more GameScreen
    /// instances. It maintains a stack of screens, calls their Update and Draw
    /// methods at the appropriate times, and routes input to the topmost
    /// active screen.
    /// </summary>
    public class ScreenManager : DrawableGameComponent
    {
        /// <summary>
        /// Screens are drawn in list order and updated from the end backwards, so the last screen
        /// added is the topmost.
        /// </summary>
        List<GameScreen> m_Screens = new List<GameScreen>();
        /// <summary>
        /// Per-frame copy that Update consumes, so screens may add or remove screens during their
        /// own Update without disturbing the loop.
        /// </summary>
        List<GameScreen> m_ScreensToUpdate = new List<GameScreen>();
        InputState m_InputState = new InputState();
        SpriteBatch m_SpriteBatch;
        bool m_bIsInitialized;

        //=================================================================================
        public ScreenManager( Game game )
            : base( game )
        {
        }

        //=================================================================================
        /// <summary>
        /// A default SpriteBatch shared by all the screens.
        /// </summary>
        public SpriteBatch SpriteBatch
        {
            get { return m_SpriteBatch; }
        }

        //=================================================================================
        public override void Initialize()
        {
            base.Initialize();

            // Set only after base.Initialize, which runs LoadContent; screens added earlier get
            // their content loaded there instead of in AddScreen.
            m_bIsInitialized = true;
        }

        //=================================================================================
        protected override void LoadContent()
        {
            m_SpriteBatch = new SpriteBatch( GraphicsDevice );

            // Iterates a copy so a screen that adds or removes screens while loading cannot break
            // the enumeration.
            foreach ( GameScreen screen in m_Screens.ToArray() )
            {
                screen.LoadContent();
            }
        }

        //=================================================================================
        /// <summary>
        /// Reads the controllers, then updates each screen from the top of the stack down:
        /// only the topmost active screen gets the input, and screens below it are told
        /// whether another screen has the focus or covers them (popups do not cover).
        /// </summary>
        public override void Update( GameTime gameTime )
        {
            m_InputState.Update();

            m_ScreensToUpdate.Clear();
            m_ScreensToUpdate.AddRange( m_Screens );

            // While the game window is inactive, every screen is told another screen has focus and
            // none gets input.
            bool otherScreenHasFocus = !Game.IsActive;
            bool coveredByOtherScreen = false;

            while ( m_ScreensToUpdate.Count > 0 )
            {
                // Pops the topmost remaining screen.
                GameScreen screen = m_ScreensToUpdate[m_ScreensToUpdate.Count - 1];
                m_ScreensToUpdate.RemoveAt( m_ScreensToUpdate.Count - 1 );

                screen.Update( gameTime, otherScreenHasFocus, coveredByOtherScreen );

                // Only screens transitioning on or active take focus or cover those below; screens
                // transitioning off or hidden let both pass through.
                if ( screen.ScreenState == ScreenState.TransitionOn || screen.ScreenState == ScreenState.Active )
                {
                    if ( !otherScreenHasFocus )
                    {
                        screen.HandleInput( m_InputState );
                        otherScreenHasFocus = true;
                    }

                    // A popup leaves lower screens uncovered, so they keep drawing behind it.
                    if ( !screen.IsPopup )
                    {
                        coveredByOtherScreen = true;
                    }
                }
            }
        }

        //=================================================================================
        public override void Draw( GameTime gameTime )
        {
            // Bottom to top, so higher screens paint over lower ones; the copy guards against
            // screens changing the list mid-draw.
            foreach ( GameScreen screen in m_Screens.ToArray() )
            {
                if ( screen.ScreenState == ScreenState.Hidden )
                    continue;

                screen.Draw( gameTime );
            }
        }

        //=================================================================================
        public void AddScreen( GameScreen screen, PlayerIndex? controllingPlayer )
        {
            screen.ControllingPlayer = controllingPlayer;
            // Assigned before LoadContent so the screen can reach the manager and its SpriteBatch
            // while loading.
            screen.ScreenManager = this;
            screen.IsExiting = false;

            // If we have a graphics device, tell the screen to load content.
            if ( m_bIsInitialized )
            {
                screen.LoadContent();
            }

            m_Screens.Add( screen );
        }

        //=================================================================================
        /// <summary>
        /// Removes a screen at once; GameScreen.ExitScreen lets it transition off first.
        /// </summary>
        public void RemoveScreen( GameScreen screen )
        {
            if ( m_bIsInitialized )
            {
                screen.UnloadContent();
            }

            m_Screens.Remove( screen );
            // Also dropped from this frame's pending updates, so a screen removed mid-Update is
            // not updated afterwards.
            m_ScreensToUpdate.Remove( screen );
        }

        //=================================================================================
        public GameScreen[] GetScreens()
        {
            return m_Screens.ToArray();
        }

        //=================================================================================
        /// <summary>
        /// How many milliseconds apart a held menu move repeats.
        /// </summary>
        public void SetAutoRepeatFrequency( int iFrequencyMS )
        {
            m_InputState.AutoRepeatFrequencyMS = iFrequencyMS;
        }

        //=================================================================================
        /// <summary>
        /// Draws a translucent black sprite over the whole screen, to fade screens in
        /// and out or to darken the background behind popups.
        /// </summary>
        public void FadeBackBufferToBlack( int alpha )
        {
            Viewport viewport = GraphicsDevice.Viewport;

            // Runs its own Begin/End, so callers must not be inside a Begin/End on this
            // SpriteBatch.
            m_SpriteBatch.Begin();
            // Alpha is meant to be 0–255; the byte cast wraps other values, e.g. 300 becomes 44.
            m_SpriteBatch.Draw( SharedGraphics.m_Black, new Rectangle( 0, 0, viewport.Width, viewport.Height ), new Color( 0, 0, 0, (byte)alpha ) );
            m_SpriteBatch.End();
        }
    }
}
