// Stand-in for the XNA Game Studio 3.1 game loop (Microsoft.Xna.Framework), written for this project.
// There is no window: Run() starts the typed controller, creates the graphics device, calls Initialize,
// then Update and Draw at a fixed 60 Hz in real time until Exit(); each Draw ends with Present, which
// prints the frame on the text screen (see Graphics/GraphicsDevice.cs).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Microsoft.Xna.Framework
{
    // where the text screen, the speaker lines and the typed controller go (standard output and input)
    internal static class Host
    {
        internal static TextWriter Screen = Console.Out;
        internal static TextReader Controller = Console.In;
        static readonly object s_Lock = new object();

        internal static void WriteLine(string szLine)
        {
            lock (s_Lock)
            {
                Screen.WriteLine(szLine);
                Screen.Flush();
            }
        }
    }

    public class GameTime
    {
        public GameTime(TimeSpan totalRealTime, TimeSpan elapsedRealTime, TimeSpan totalGameTime, TimeSpan elapsedGameTime, bool isRunningSlowly)
        {
            TotalRealTime = totalRealTime;
            ElapsedRealTime = elapsedRealTime;
            TotalGameTime = totalGameTime;
            ElapsedGameTime = elapsedGameTime;
            IsRunningSlowly = isRunningSlowly;
        }

        public TimeSpan TotalRealTime { get; private set; }
        public TimeSpan ElapsedRealTime { get; private set; }
        public TimeSpan TotalGameTime { get; private set; }
        public TimeSpan ElapsedGameTime { get; private set; }
        public bool IsRunningSlowly { get; private set; }
    }

    public class GameComponent
    {
        public GameComponent(Game game) { Game = game; }

        public Game Game { get; private set; }

        public virtual void Initialize() { }
        public virtual void Update(GameTime gameTime) { }
    }

    public class DrawableGameComponent : GameComponent
    {
        public DrawableGameComponent(Game game) : base(game) { }

        public int DrawOrder { get; set; }
        public GraphicsDevice GraphicsDevice { get { return Game.GraphicsDevice; } }

        public override void Initialize() { LoadContent(); }
        protected virtual void LoadContent() { }
        public virtual void Draw(GameTime gameTime) { }
    }

    public class GameComponentCollection : List<GameComponent>
    {
        readonly Game m_Game;

        internal GameComponentCollection(Game game) { m_Game = game; }

        public new void Add(GameComponent component)
        {
            base.Add(component);
            if (m_Game.m_bInitialized)
                component.Initialize();
        }
    }

    public class GraphicsDeviceManager
    {
        readonly Game m_Game;

        public GraphicsDeviceManager(Game game)
        {
            m_Game = game;
            m_Game.m_GraphicsDeviceManager = this;
            PreferredBackBufferWidth = 800;
            PreferredBackBufferHeight = 600;
        }

        public int PreferredBackBufferWidth { get; set; }
        public int PreferredBackBufferHeight { get; set; }
        public GraphicsDevice GraphicsDevice { get; private set; }

        internal void CreateDevice()
        {
            GraphicsDevice = new GraphicsDevice(PreferredBackBufferWidth, PreferredBackBufferHeight);
        }
    }

    public class Game : IDisposable
    {
        internal GraphicsDeviceManager m_GraphicsDeviceManager;
        internal bool m_bInitialized;
        volatile bool m_bExit;
        bool m_bResetElapsedTime;

        public Game()
        {
            Content = new ContentManager(null);
            Components = new GameComponentCollection(this);
        }

        public ContentManager Content { get; private set; }
        public GameComponentCollection Components { get; private set; }

        public GraphicsDevice GraphicsDevice
        {
            get { return m_GraphicsDeviceManager == null ? null : m_GraphicsDeviceManager.GraphicsDevice; }
        }

        // no window and no Guide overlay here: the game always has the focus
        public bool IsActive { get { return true; } }

        public void Exit() { m_bExit = true; }
        public void ResetElapsedTime() { m_bResetElapsedTime = true; }

        public void Run()
        {
            TypedController.Start(Host.Controller);
            if (m_GraphicsDeviceManager != null)
                m_GraphicsDeviceManager.CreateDevice();

            Initialize();
            m_bInitialized = true;

            TimeSpan tsStep = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);
            Stopwatch clock = Stopwatch.StartNew();
            TimeSpan tsNextTick = clock.Elapsed;
            TimeSpan tsLastTick = tsNextTick;
            TimeSpan tsTotalGameTime = TimeSpan.Zero;

            while (!m_bExit)
            {
                TimeSpan tsNow = clock.Elapsed;
                if (tsNow < tsNextTick)
                {
                    Thread.Sleep(tsNextTick - tsNow);
                    continue;
                }

                // after a long frame (loading) or a reset, the schedule starts again from now rather than catching up
                bool bRunningSlowly = tsNow - tsNextTick > TimeSpan.FromMilliseconds(250);
                if (bRunningSlowly || m_bResetElapsedTime)
                    tsNextTick = tsNow;
                m_bResetElapsedTime = false;
                tsNextTick += tsStep;

                TypedController.Tick();
                MediaPlayer.Tick();

                tsTotalGameTime += tsStep;
                GameTime gameTime = new GameTime(tsNow, tsNow - tsLastTick, tsTotalGameTime, tsStep, bRunningSlowly);
                tsLastTick = tsNow;

                Update(gameTime);
                if (m_bExit)
                    break;

                // Each pass that gets here runs one Update and one Draw. A frame up to 250 ms late
                // therefore makes up its missed steps as full Update and Draw pairs in the next
                // passes, while XNA's fixed time step may run several Updates before one Draw.
                Draw(gameTime);
                if (GraphicsDevice != null)
                    GraphicsDevice.Present();
            }
        }

        protected virtual void Initialize()
        {
            foreach (GameComponent component in Components.ToArray())
                component.Initialize();
        }

        protected virtual void Update(GameTime gameTime)
        {
            foreach (GameComponent component in Components.ToArray())
                component.Update(gameTime);
        }

        protected virtual void Draw(GameTime gameTime)
        {
            foreach (DrawableGameComponent component in Components.OfType<DrawableGameComponent>().OrderBy(c => c.DrawOrder).ToArray())
                component.Draw(gameTime);
        }

        /// <summary>
        /// Does nothing in this stub, while XNA's Game.Dispose also disposes its disposable
        /// components and its graphics device manager.
        /// </summary>
        public void Dispose() { }
    }
}
