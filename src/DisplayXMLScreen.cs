/*
 * Shows a popup screen whose content comes from an XML file. LoadContent turns each TEXTITEM and
 * BITMAPITEM element into an entry in one of two lists, and loads each bitmap's texture through
 * the game's ContentManager. Draw darkens the back buffer, then renders the bitmaps and then the
 * text, all faded by the transition alpha. The constructor only stores the path, so LoadContent
 * must run before Draw has anything to show. A select, a cancel or a new Y press closes the screen
 * through ExitScreen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace GameStateManagement
{
    class DisplayXMLScreen : GameScreen
    {
        //=================================================================================
        public DisplayXMLScreen( string szXMLFile )  // e.g. "DATA/LEVELS/EX1/Leaderboard.xml"
        {
            // Only the path is kept here; the file is read later in LoadContent, which also needs
            // ScreenManager to be set.
            m_szXMLFile = szXMLFile;
            // As a popup, it lets the screens beneath it stay drawn instead of transitioning off.
            IsPopup = true;
            // Create new popup
            this.TransitionOffTime = TimeSpan.FromSeconds(0.2);
            // Because this time is non-zero, ExitScreen flags the screen as exiting and lets it
            // fade over 0.2 s rather than removing it at once.
            this.TransitionOnTime = TimeSpan.FromSeconds(0.2);
        }


        //=================================================================================
        public void SetHelpGlyphs( HELPGLYPHS HelpGlyphs )
        {
            // Passing null leaves DrawHelpGlyphs drawing nothing.
            m_HelpGlyphs = HelpGlyphs;
        }
        

        //=================================================================================
        public override void LoadContent()
        {
            Timer Timer = new Timer();

            // Parse XML file into list of ITEM (either bitmap or text) and associated attributes

            ContentManager myContentManager = ScreenManager.Game.Content;

            // Both lists are rebuilt on every LoadContent call, so a second call replaces the
            // items rather than adding to them.
            m_TextItemList = new List<TEXTITEM>();
            m_BitMapItemList = new List<BITMAPITEM>();

            // The whole file is parsed at once; a missing or malformed file makes XElement.Load
            // throw, and nothing is added to the lists.
            XElement LevelXML = XElement.Load( m_szXMLFile ); // levelPath is a string containing the complete path to the XML file

            // Only direct children of the root element named TEXTITEM are read; deeper ones are
            // ignored.
            IEnumerable<XElement> TextItems = from el in LevelXML.Elements("TEXTITEM") select el;

            foreach ( XElement TextItem in TextItems )
            {
                TEXTITEM ti = new TEXTITEM();

                // Parse just one text item
                string szJust = (string)(TextItem.Element("JUST"));
                // Matching ignores case through ToLower. Any other value leaves eJust as
                // TEXTITEM's constructor set it. A missing JUST element casts to null, and ToLower
                // then throws.
                switch (szJust.ToLower()) // Lower case version
                {
                case "left":       ti.eJust = eFontJustification.Left;   break;
                case "center":     ti.eJust = eFontJustification.Center; break;
                }

                string szFont = (string)(TextItem.Element("FONT"));
                // Visits each enum value from Miramonte_Bold up to, but not including, MAX, and
                // compares its name with the FONT text. The first match wins; with no match, font
                // keeps its default.
                for ( eFonts eFont = eFonts.Miramonte_Bold; eFont != eFonts.MAX; eFont++ )
                {
                    if ( HELPER.StringsAreIdenticalI( szFont, eFont.ToString() ) )
                    {
                        ti.font = eFont;
                        break;
                    }
                }

                // The explicit XElement-to-float casts throw if the element is missing or not
                // numeric, whereas the string cast below yields null for a missing TEXT.
                ti.fSize = (float)(TextItem.Element("SIZE"));
                ti.szText = (string)(TextItem.Element("TEXT"));
                ti.vPos.X = (float)(TextItem.Element("X"));
                ti.vPos.Y = (float)(TextItem.Element("Y"));

                m_TextItemList.Add( ti );
            }
            TextItems = null;
            
            // Bitmaps are parsed after all text items; within each list, entries keep their
            // document order.
            IEnumerable<XElement> BitmapItems = from el in LevelXML.Elements("BITMAPITEM") select el;
            foreach (XElement BitmapItem in BitmapItems)
            {
                BITMAPITEM bi = new BITMAPITEM();

                bi.szName = (string)(BitmapItem.Element("NAME"));
                bi.fSize = (float)(BitmapItem.Element("SIZE"));
                bi.vPos.X = (float)(BitmapItem.Element("X"));
                bi.vPos.Y = (float)(BitmapItem.Element("Y"));
                // NAME is used as a content asset name relative to the content root; a load
                // failure throws out of LoadContent.
                bi.tex = myContentManager.Load<Texture2D>( bi.szName );

                m_BitMapItemList.Add( bi );
            }
        }


        //=================================================================================
        public override void HandleInput( InputState input )
        {
            PlayerIndex playerIndex;

            // Only the first matching input branch runs; each one calls ExitScreen, which also
            // plays the MenuBack cue.
            if ( input.IsMenuSelect( ControllingPlayer, out playerIndex ) )
            {
                ExitScreen();
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex)) // Does everything the MenuCancel command does, plus it plays a sound only for pop ups
            {
                ExitScreen();
            }
            else if (input.IsNewButtonPress(Buttons.Y, ControllingPlayer, out playerIndex ) ) // used to close high score screen.
            {
                ExitScreen();
            }

            // Pass remainder of input to base class
            base.HandleInput( input );
        }


        //=================================================================================
        public override void Update( GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Pass remaining update to base class
            base.Update( gameTime, otherScreenHasFocus, coveredByOtherScreen );
        }


        //=================================================================================
        public virtual void DrawTextItem( SpriteBatch spriteBatch, TEXTITEM ti, Microsoft.Xna.Framework.Graphics.Color c )
        {
            // From center left, since justification is to middle of text.
            float ySize = SharedFonts.GetTextHeight( ti.font, ti.fSize );
            Vector2 vLoc = ti.vPos;
            // Shifts up by half the text height so vPos.Y marks the vertical middle of the line;
            // e.g. a height of 20 at Y 100 draws from Y 90.
            vLoc.Y -= ySize / 2;
            // The height above is measured with ti.fSize, but the drawn size is multiplied by
            // ScaleFactorVs640. SpriteBatchBeginEnd is false because Draw already wraps this call
            // in Begin/End.
            SharedFonts.DrawString ( spriteBatch, ti.font, ti.szText, vLoc, c, ti.fSize * ScreenMath.ScaleFactorVs640(), ti.eJust, SpriteBatchBeginEnd: false );
        }


        //=================================================================================
        public override void DrawHelpGlyphs( SpriteBatch spriteBatch, GameTime gameTime)
        {
            // Base Draw calls this only while the screen is active.
            if ( m_HelpGlyphs != null )
            {
                HELPER.DrawHelpGlyphs( spriteBatch, m_HelpGlyphs, TransitionAlpha );
            }
        }
        

        //=================================================================================
        public override void Draw( GameTime gameTime )
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            // TransitionAlpha is promoted to int, so *3/3 returns the same value (255 → 765 →
            // 255), and the darkening follows the transition.
            ScreenManager.FadeBackBufferToBlack( TransitionAlpha * 3 / 3 );
            {
                // A specific popup to draw.

                spriteBatch.Begin();
                Microsoft.Xna.Framework.Graphics.Color color = GLOBALS.XMLScreenColor;
                // Bitmaps and text share this color, so every item fades in and out with the
                // screen.
                color.A = TransitionAlpha;

                // Bitmaps are drawn first so that text lands on top of them.
                foreach (BITMAPITEM bi in m_BitMapItemList)
                {
                    HELPER.DrawSprite(  spriteBatch,
                                        bi.tex,
                                        bi.fSize,
                                        bi.vPos,
                                        0.0f,
                                        SpriteEffects.None,
                                        color );
                }
                
                // Now draw each text item

                foreach ( TEXTITEM ti in m_TextItemList )
                {
                    DrawTextItem( spriteBatch, ti, color );
                }
                
                spriteBatch.End();
            }

            // Called after End because base Draw draws the tiled background with its own
            // Begin/End, then calls DrawHelpGlyphs while active, so the glyphs come after the
            // items.
            base.Draw(gameTime);
        }

        //=================================================================================
        public object Tag
        {
            // Not read anywhere in this class; it carries any object a caller attaches to the
            // screen.
            get { return _Tag; }
            set { _Tag = value; }
        }

        /// <summary>
        /// Filled by LoadContent and drawn in list order by Draw.
        /// </summary>
        protected List<TEXTITEM> m_TextItemList;
        protected List<BITMAPITEM> m_BitMapItemList;
        protected string m_szXMLFile;
        /// <summary>
        /// Null unless SetHelpGlyphs was called.
        /// </summary>
        protected HELPGLYPHS m_HelpGlyphs;
        private object _Tag;
    }
}
