/*
 * Holds textures used across screens in static fields, which Initialize fills from
 * GLOBALS.ContentManager. Initialize is an instance method but writes only statics, so a call on
 * any one instance loads them for every user. Until it runs, every texture field is null.
 * GetTextureForButton maps face and shoulder buttons to their prompt images.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GameStateManagement
{
    /// <summary>
    /// Textures shared by all screens, loaded once.
    /// </summary>
    class SharedGraphics
    {
        public static Texture2D m_Logo;
        public static Texture2D m_Black;
        public static Texture2D m_White;
        public static Texture2D m_MenuBackground;
        public static Texture2D m_TriangleUp;
        public static Texture2D m_TriangleDown;
        public static Texture2D m_Locked;
        public static Texture2D m_texFist;
        public static Texture2D m_HelpScreenDefault;
        public static Texture2D m_HelpScreenFreestyle;
        public static Texture2D m_RStickClick;
        public static Texture2D m_texButtonA;
        public static Texture2D m_texButtonB;
        public static Texture2D m_texButtonX;
        public static Texture2D m_texButtonY;
        public static Texture2D m_texButtonStart;
        public static Texture2D m_texButtonBack;
        public static Texture2D m_texButtonLeftShoulder;
        public static Texture2D m_texButtonRightShoulder;
        /// <summary>
        /// Indexed by (int)StickPos, with one slot for each value below StickPos.MAX.
        /// </summary>
        public static Texture2D[] m_LeftStickArrows;     // one for each StickPos

        /// <summary>
        /// A plain value set here and not loaded by Initialize.
        /// </summary>
        public static float m_fFistSize = 8.0f;

        public void Initialize()
        {
            // If an asset is missing, Load throws, and the fields after it are left unset.
            ContentManager content = GLOBALS.ContentManager;

            m_Logo = content.Load<Texture2D>( "Textures/Logo" );
            m_Black = content.Load<Texture2D>( "Textures/Black" );
            m_White = content.Load<Texture2D>( "Textures/White" );
            m_MenuBackground = content.Load<Texture2D>( "Textures/MenuBackground" );
            m_TriangleUp = content.Load<Texture2D>( "Textures/TriangleUp" );
            m_TriangleDown = content.Load<Texture2D>( "Textures/TriangleDown" );
            m_Locked = content.Load<Texture2D>( "Textures/Locked" );
            m_texFist = content.Load<Texture2D>( "Textures/Fist" );
            m_HelpScreenDefault = content.Load<Texture2D>( "Textures/HelpScreenDefault" );
            m_HelpScreenFreestyle = content.Load<Texture2D>( "Textures/HelpScreenFreestyle" );
            m_RStickClick = content.Load<Texture2D>( "Textures/ButtonRightStick" );
            m_texButtonA = content.Load<Texture2D>( "Textures/ButtonA" );
            m_texButtonB = content.Load<Texture2D>( "Textures/ButtonB" );
            m_texButtonX = content.Load<Texture2D>( "Textures/ButtonX" );
            m_texButtonY = content.Load<Texture2D>( "Textures/ButtonY" );
            m_texButtonStart = content.Load<Texture2D>( "Textures/ButtonStart" );
            m_texButtonBack = content.Load<Texture2D>( "Textures/ButtonBack" );
            m_texButtonLeftShoulder = content.Load<Texture2D>( "Textures/ButtonLeftShoulder" );
            m_texButtonRightShoulder = content.Load<Texture2D>( "Textures/ButtonRightShoulder" );

            // Sized by StickPos.MAX. The loop walks from StickPos.None up to that bound, filling
            // one slot per value.
            m_LeftStickArrows = new Texture2D[(int)StickPos.MAX];
            for ( StickPos stickPos = StickPos.None; stickPos < StickPos.MAX; stickPos++ )
            {
                // The asset name is built from the enum member's name. StickPos.None, for example,
                // loads "Textures/LeftStickNone", so each member needs an asset named after it.
                m_LeftStickArrows[(int)stickPos] = content.Load<Texture2D>( "Textures/LeftStick" + stickPos );
            }
        }

        /// <summary>
        /// Only A, B, X, Y and the two shoulders have a match. Any other button, including Start
        /// and Back, gives null, and callers must handle that.
        /// </summary>
        public static Texture2D GetTextureForButton( Buttons button )
        {
            switch ( button )
            {
            case Buttons.A:             return m_texButtonA;
            case Buttons.B:             return m_texButtonB;
            case Buttons.X:             return m_texButtonX;
            case Buttons.Y:             return m_texButtonY;
            case Buttons.LeftShoulder:  return m_texButtonLeftShoulder;
            case Buttons.RightShoulder: return m_texButtonRightShoulder;
            default:                    return null;
            }
        }
    }
}
