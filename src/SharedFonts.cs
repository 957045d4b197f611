/*
 * Loads the game's sprite fonts once and draws text with them in two ways: one-off immediate draws
 * through a temporary TEXTSET, or a fixed pool of 20 TEXTSET slots that callers claim with Add,
 * animate each Update and render with Draw until removed. Initialize must run before any other
 * member, since it fills both the font array and the pool. Fonts are indexed by casting eFonts to
 * int, so the enum order has to match m_szFontNames.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace GameStateManagement
{
    static class SharedFonts
    {
        public static SpriteFont[] m_Fonts;
        public static int m_iNumFontNames;
        public static string[] m_szFontNames = { "F_Miramonte_Bold", "Pescadero_Bold", "gamefont" };

        private static TEXTSET[] m_TextSet;
        private static int m_NumTextSets = 0;

        public static void Initialize(ContentManager ContentManager)
        {
            m_iNumFontNames = m_szFontNames.Length;
            m_Fonts = new SpriteFont[m_iNumFontNames];

            for (int j = 0; j < m_iNumFontNames; j++)
            {
                // Asset path is "Fonts\\" plus the name, e.g. "Fonts\\gamefont"; array position j
                // becomes the font's eFonts index.
                m_Fonts[j] = ContentManager.Load<SpriteFont>("Fonts\\" + m_szFontNames[j]);
            }

            
            // Pool size; Add returns -1 once all 20 slots are active.
            m_NumTextSets = 20;
            m_TextSet = new TEXTSET[m_NumTextSets];

            for (int j = 0; j < m_NumTextSets; j++)
            {
                m_TextSet[j] = new TEXTSET(m_Fonts);
            }
        }

        public static SpriteFont GetSpritefontFromEnum(eFonts font)
        {
            return m_Fonts[(int)(font)];
        }

        public static void DrawString(SpriteBatch spriteBatch,
                                    eFonts font,
                                    string szText,
                                    Vector2 vRealPosition,
                                    Color color,
                                    float fScale,
                                    eFontJustification eJusts)
        {
            DrawString(spriteBatch, font, szText, vRealPosition, color, fScale, eJusts, true);
        }

        public static void DrawString(SpriteBatch spriteBatch,
                                    eFonts font, 
                                    string szText, 
                                    Vector2 vRealPosition, 
                                    Color color, 
                                    float fScale, 
                                    eFontJustification eJusts, 
                                    bool SpriteBatchBeginEnd)
            {
                // A fresh TEXTSET per call is drawn once and never enters the pool, so it takes no
                // slot and gets no animation.
                TEXTSET ts = new TEXTSET(m_Fonts);
                ts.Initialize();

                ts.SetText(font,
                    szText,
                    vRealPosition,
                    color,
                    0.0f,
                    Vector2.Zero,
                    fScale,
                    eJusts);

                ts.Draw(spriteBatch, SpriteBatchBeginEnd);

                ts = null;
            }



        public static void DrawHelpText(SpriteBatch spriteBatch,
                                        eFonts font,
                                        string[] szText,
                                        Color color,
                                        eFontJustification just,
                                        bool SpriteBatchBeginEnd)
        {
            // Line height is the font's line spacing at help-text size, converted to logical
            // units, scaled for resolution, plus 20% spacing.
            float fTextHeight = ScreenMath.ScaleFactorVs640() * 1.2f * ScreenMath.ScreenToLogicalSize(SharedFonts.GetSpritefontFromEnum(font).LineSpacing * GLOBALS.fHelpTextSizeReal);

            
            // The block is placed so its last line ends at half the safe-area height. Example:
            // three lines of height 10 with that half-height at 200 put the lines at 170, 180 and
            // 190.
            float fX = GLOBALS.fLogicalScreenHeight * GLOBALS.fSafeAreaPercentage / 2.0f - fTextHeight * szText.Length;

            float fXStart;
            if (just == eFontJustification.Left)
            {
                // Left-justified help text starts 100 × safe-area percentage logical units left of
                // zero; centred text is measured around X = 0.
                fXStart = -(200f * GLOBALS.fSafeAreaPercentage) / 2.0f;
            }
            else
            {
                fXStart = 0;
            }

            foreach (string str in szText)
            {
                Vector2 position = new Vector2(fXStart, fX);
                DrawString(spriteBatch, font, str, position, color, GLOBALS.fHelpTextSizeReal * ScreenMath.ScaleFactorVs640(), just, SpriteBatchBeginEnd);
                fX += fTextHeight;
            }
        }


        /// <summary>
        /// Claims the first inactive slot, fills it and returns its index for SetAnimData and
        /// Remove; returns -1 when every slot is in use.
        /// </summary>
        public static int Add(eFonts    Font,
                       string     text,
                       Vector2    position,
                       Color      color,
                       float      rotation,
                       Vector2    origin,
                       float      scale,
                       eFontJustification    justification)
        {
               for (int i = 0; i < m_NumTextSets; i++)
               {
                   if (m_TextSet[i].m_bActive == false)
                   {
                       m_TextSet[i].Initialize();
                       m_TextSet[i].SetText(
                                            Font,
                                            text,
                                            position,
                                            color,
                                            rotation,
                                            origin,
                                            scale,
                                            justification);
                       return i;
                   }
               }
               return -1;
        }

        public static void SetAnimData(int iText, Vector2 position, float rotation, float scale)
        {
            // iText must be an index returned by Add; this sets the per-update change applied to
            // that slot.
            m_TextSet[iText].SetAnimData(position, rotation, scale);
        }

        public static void Remove(int i)
        {
            // Out-of-range indices, including -1 from a failed Add, are ignored.
            if (i < 0 || i >= m_NumTextSets)
                return;
            // Reinitializing clears the slot's text and animation and marks it inactive, so Add
            // can reuse it.
            m_TextSet[i].Initialize();
        }

        public static void RemoveAll(int i)
        {
            for (i = 0; i < m_NumTextSets; i++)
            {
                Remove(i);
            }
        }


        public static void Update()
        {
            for (int i = 0; i < m_NumTextSets; i++)
            {
                if (m_TextSet[i].m_bActive)
                {
                    // Only active slots advance by their animation data.
                    m_TextSet[i].Update();
                }

            }
        }

        public static void Draw(SpriteBatch spriteBatch, bool SpriteBatchBeginEnd)
        {
            for (int i = 0; i < m_NumTextSets; i++)
            {
                if (m_TextSet[i].m_bActive)
                {
                    // Drawing can itself deactivate a slot whose text has drifted far off screen
                    // or grown too large.
                    m_TextSet[i].Draw(spriteBatch, SpriteBatchBeginEnd);
                }
            }
        }


        /// <summary>
        /// Logical line height times fScale times the resolution factor, the same scaling
        /// DrawHelpText applies to help text.
        /// </summary>
        public static float GetTextHeight(eFonts font, float fScale)
        {
            
            float fHeight = m_Fonts[(int)(font)].LineSpacing;

            float fHeightScreen = ScreenMath.ScreenToLogicalSize(fHeight);

            fHeightScreen *= fScale;

            fHeightScreen *= ScreenMath.ScaleFactorVs640();

            return fHeightScreen;
        }

        public static float GetTextHeightWithoutScreenScale(eFonts font, float fScale)
        {

            float fHeight = m_Fonts[(int)(font)].LineSpacing;

            float fHeightScreen = ScreenMath.ScreenToLogicalSize(fHeight);

            fHeightScreen *= fScale;

            return fHeightScreen;
        }

    }
}
