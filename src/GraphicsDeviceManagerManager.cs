/*
 * Stands between the game and the graphics device manager. A GraphicsDeviceManager is created only
 * for the WIN type, and every member checks the type before touching it. For any other type, size
 * settings are ignored, the size getters return 0 and GraphicsDevice returns null, so callers must
 * allow for those results.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;

namespace GameStateManagement
{
    public class GraphicsDeviceManagerManager     
    {
        /// <summary>
        /// Fixed at construction and decides which branch every member takes.
        /// </summary>
        GDMTTYPE               m_GDMType;
        /// <summary>
        /// Null unless the type is WIN.
        /// </summary>
        GraphicsDeviceManager   m_GraphicsDeviceManager;
        Game                    m_Game;

        //=================================================================================
        public GraphicsDeviceManagerManager( Game game, GDMTTYPE type )     
        {
            m_GDMType = type;
            m_Game = game;
            // The manager attaches itself to the game passed in, which is why it is created here,
            // inside the game's constructor.
            if ( m_GDMType == GDMTTYPE.WIN )
            {
                m_GraphicsDeviceManager = new GraphicsDeviceManager( m_Game );
            }
        }


        //=================================================================================
        public void SetPreferredBackBufferSizes( int width, int height )
        {
            // For non-WIN types the requested size is dropped silently.
            if ( m_GDMType == GDMTTYPE.WIN )
            {
                m_GraphicsDeviceManager.PreferredBackBufferWidth = width;
                m_GraphicsDeviceManager.PreferredBackBufferHeight = height;
            }
        }


        //=================================================================================
        public int PreferredBackBufferWidth
        {
            get
            {
                if ( m_GDMType == GDMTTYPE.WIN )
                {
                    return m_GraphicsDeviceManager.PreferredBackBufferWidth;
                }
                else
                {
                    // Zero stands for "no size" when no device manager exists; dividing by these
                    // values yields an undefined ratio.
                    return 0;
                }
            }

            // Protected, so outside code changes the size only through
            // SetPreferredBackBufferSizes.
            protected set
            {
                if ( m_GDMType == GDMTTYPE.WIN )
                {
                    m_GraphicsDeviceManager.PreferredBackBufferWidth = value;
                }
            }
        }

        //=================================================================================
        public int PreferredBackBufferHeight
        {
            get
            {
                if ( m_GDMType == GDMTTYPE.WIN )
                {
                    return m_GraphicsDeviceManager.PreferredBackBufferHeight;
                }
                else
                {
                    return 0;
                }
            }

            protected set
            {
                if ( m_GDMType == GDMTTYPE.WIN )
                {
                    m_GraphicsDeviceManager.PreferredBackBufferHeight = value;
                }
            }
        }


        //=================================================================================
        public GraphicsDevice GraphicsDevice
        {
            get
            {
                if ( m_GDMType == GDMTTYPE.WIN )
                {
                    return m_GraphicsDeviceManager.GraphicsDevice;
                }
                else
                {
                    // Callers get null here for non-WIN types and must not use the device then.
                    return null;
                }
            }
        }


        //=================================================================================
        public bool IsFullScreen
        {
            set
            {
            }
        }


        //=================================================================================
        public void ToggleFullScreen()
        {
        }
    }
}
