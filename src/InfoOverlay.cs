using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;


namespace GameStateManagement
{
    /// <summary>
    /// A bitmap queued for drawing. Its position is taken from the overlay cursor when it is added,
    /// not when it is drawn.
    /// </summary>
    struct DisplayBitmap
    {
        public Texture2D tex;
        public float fSize;
        public Vector2 vPos;
        public eFontJustification just;

        public DisplayBitmap(Texture2D p_tex, float p_fSize, Vector2 p_vPos, eFontJustification p_just)
        {
            tex = p_tex;
            fSize = p_fSize;
            vPos = p_vPos;
            just = p_just;
        }
    }


    /// <summary>
    /// A string queued for drawing. Its stored Y is the line's vertical centre; Draw lifts it by
    /// half the text height.
    /// </summary>
    struct DisplayString
    {
        public string szString;
        public eFonts font;
        public float fSize;
        public Vector2 vPos;
        public eFontJustification just;

        public DisplayString(string p_szString, eFonts p_font, float p_fSize, Vector2 p_vPos, eFontJustification p_just)
        {
            szString = p_szString;
            font = p_font;
            fSize = p_fSize;
            vPos = p_vPos;
            just = p_just;
        }
    }


    /// <summary>
    /// A panel that stacks bitmaps and text down from a moving cursor, also holds freely placed
    /// items, and slides and fades in together as one.
    /// </summary>
    class InfoOverlay
    {
        StackDirection m_StackDirection;
        Vector2 m_vSize;                        // total size of the overlay
        Vector2 m_vInset;                      // inset before displaying content
        Vector2 m_vInsetSize;
        Vector2 m_vStartingOffset;
        float m_fDistanceBetweenBitmapAndText;  // distance between text or bitmap in pixels
        float m_fFadeTimeMS;                    // how much time to animate the overlay from off to on screen
        float m_fExtraSpaceFactor;              // factor to multiply the space for any additional content.
        Vector2 m_vCurrentPos;                  // the managed position changes over time.
        float m_fFadeValue;
        // do NOT allow additional space for the first element
        // remembered here explicitly so that it can be changed if
        // the first element is also the last element.  This is used
        // to vertically center the test into the center of it's space instead.
        bool m_bIsFirstItem;

        
        List<DisplayBitmap> m_BitmapsStacked = new List<DisplayBitmap>();
        List<DisplayString> m_StringsStacked = new List<DisplayString>(); // right now, they all share the same distance

        List<DisplayBitmap> m_BitmapsIndependent = new List<DisplayBitmap>();
        List<DisplayString> m_StringsIndependent = new List<DisplayString>();


        public InfoOverlay(Vector2 vStartingOffset, Vector2 vSize, Vector2 vInset, float fDistanceBetweenBitmapAndText, float fFadeTimeMS, float fExtraSpaceFactor)
        {
            // The direction is fixed at FromTop here, so the bottom-relative offset and the upward
            // cursor moves apply only if this is changed.
            m_StackDirection = StackDirection.FromTop;
            m_vSize = vSize;           
            m_vInset = vInset;
            // The inset is removed from both sides: size (300,400) with inset (45,60) leaves
            // (210,280).
            m_vInsetSize = m_vSize - (m_vInset*2);
            m_fFadeTimeMS = fFadeTimeMS;
            m_fDistanceBetweenBitmapAndText = fDistanceBetweenBitmapAndText;
            m_fExtraSpaceFactor = fExtraSpaceFactor;

            if (m_StackDirection == StackDirection.FromTop)
            {            
                m_vStartingOffset = vStartingOffset;
            }
            else                // from the bottom, so update vStartingOffset
            {            
                // vStartingOffset.Y is distance up from the bottom, which is where the menu starts.
                // vSize.Y is total height of the thing.  So to correct this, subtract vStartingOffset.Y from vSize
                m_vStartingOffset = new Vector2(vStartingOffset.X, vSize.Y - vStartingOffset.Y);
            }

            // The cursor starts at the top-left corner of the inset area.
            m_vCurrentPos = vStartingOffset + vInset;
            m_fFadeValue = 0f;
            m_bIsFirstItem = true;
            
        }

        /// <summary>
        /// Advances the cursor by the item size times the extra space factor: size 11 with factor
        /// 1.2 moves it 13.2.
        /// </summary>
        void UpdateCurrentPosition(float fSize)
        {
            if (m_StackDirection == StackDirection.FromBottom)
            {
                m_vCurrentPos.Y -= (fSize * m_fExtraSpaceFactor);
            }
            else
            {
                m_vCurrentPos.Y += (fSize * m_fExtraSpaceFactor);
            }
        }


        public void AddBitmapStacked(Texture2D tex, float fSize, eFontJustification just)
        {
            // Only a bitmap that is the very first item gets this half-size shift. Text added
            // first clears the flag.
            if (m_bIsFirstItem)
            {
                // so it's vertically centered from the top.
                m_vCurrentPos.Y += fSize / 2;
                m_bIsFirstItem = false;
            }
            DisplayBitmap sprite = new DisplayBitmap(tex, fSize, m_vCurrentPos,just);
            m_BitmapsStacked.Add(sprite);
            UpdateCurrentPosition(fSize);
        }

        // so this is very important and different to the above function!!!  NO SCALING of text just YET     
        public void AddTextStacked(string szString, eFonts font, float fSize, eFontJustification just)
        {
            if (m_bIsFirstItem)
            {
                // do not do the same thing
                m_bIsFirstItem = false;
            }
            DisplayString sprite = new DisplayString(szString, font, fSize, m_vCurrentPos, just);
            m_StringsStacked.Add(sprite);
            // Text advances the cursor by only 60% of its height before the extra factor: a height
            // of 40 with factor 1.2 moves it 28.8.
            UpdateCurrentPosition(SharedFonts.GetTextHeightWithoutScreenScale(font, fSize) * 0.6f); // this factor can be tweaked
        }


        /// <summary>
        /// The bitmap sits at the cursor, and the text sits one bitmap size to its right on the
        /// same row. Only the bitmap size advances the cursor. The first-item flag is left as it
        /// is.
        /// </summary>
        public void AddBitmapAndTextStacked(Texture2D tex, float fBitmapSize, string szString, eFonts font, float fTextSize)
        {
            // assume caller won't use this function for first item, justification must be left
            Vector2 vStringPos = new Vector2(m_vCurrentPos.X + (fBitmapSize * 1f), m_vCurrentPos.Y);
            // need to make space for multiple items on the same line
            m_BitmapsStacked.Add(new DisplayBitmap(tex, fBitmapSize, m_vCurrentPos, eFontJustification.Left)); // left bitmaps not allowed here
            m_StringsStacked.Add(new DisplayString(szString, font, fTextSize, vStringPos, eFontJustification.Left));   // and the text
            UpdateCurrentPosition(fBitmapSize);
        }
        

        /// <summary>
        /// Independent items keep the given position and never move the cursor.
        /// </summary>
        public void AddBitmapIndependent(Texture2D tex, float fSize, Vector2 vPos)
        {            
            m_BitmapsIndependent.Add(new DisplayBitmap(tex, fSize, vPos, eFontJustification.Left)); // left justification as single bitmaps aren't allowed
        }

        // don't update current position!
        public void AddTextIndependent(string szString, eFonts font, float fSize, Vector2 vPos, eFontJustification just)
        {
            m_StringsIndependent.Add(new DisplayString(szString, font, fSize, vPos, just));
        }


        public void SetFadeValue(float f)
        {            
            m_fFadeValue = f;
        }

        public void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            // Fade 0 puts the panel one full width left of its place with alpha 0. Fade 1 puts it
            // in place and opaque. The value is expected to be in 0..1 for the byte alpha.
            Color c = Color.White;            
            c.A = (byte)(255.0f * m_fFadeValue);

            // always slide in from the left
            Vector2 vYOffset = new Vector2(-m_vSize.X * (1.0f - m_fFadeValue), 0.0f);

            // first the background:
            HELPER.DrawSprite(spriteBatch, SharedGraphics.m_MenuBackground,
                              m_vStartingOffset + vYOffset,
                              m_vSize,
                              0.0f,
                              SpriteEffects.None,
                              c);

            // Order sets layering in an unsorted batch: background first, then bitmaps, then all
            // text on top.
            foreach (DisplayBitmap b in m_BitmapsStacked)
            {
                Vector2 vPos = b.vPos;

                // Left-justified stacked items are moved right by half the inset width: an inset
                // width of 210 adds 105.
                if (b.just == eFontJustification.Left)
                {
                    vPos.X += (m_vInsetSize.X / 2);
                }
                
                HELPER.DrawSprite(spriteBatch, b.tex, b.fSize, vPos + vYOffset,
                                  0.0f,
                                  SpriteEffects.None,
                                  c);
            }

            // Independent bitmaps get no half-inset shift, but left-justified independent text
            // does.
            foreach (DisplayBitmap b in m_BitmapsIndependent)
            {
                HELPER.DrawSprite(spriteBatch, b.tex, b.fSize, b.vPos + vYOffset,
                                  0.0f,
                                  SpriteEffects.None,
                                  c);
            }

            foreach (DisplayString s in m_StringsStacked)
            {
                Vector2 vPos = s.vPos;
                if (s.just == eFontJustification.Left)
                {
                    vPos.X += (m_vInsetSize.X / 2);
                }

                // Lifts the stored centre by half the text height, so the string is drawn from its
                // top edge.
                vPos = new Vector2(vPos.X, vPos.Y - SharedFonts.GetTextHeightWithoutScreenScale(s.font, s.fSize) / 2); ;
                
                SharedFonts.DrawString(spriteBatch, s.font, s.szString, vPos + vYOffset, 
                                       c,
                                       s.fSize, s.just, false);
            }

            foreach (DisplayString s in m_StringsIndependent)
            {
                Vector2 vPos = s.vPos;
                if (s.just == eFontJustification.Left)
                {
                    vPos.X += (m_vInsetSize.X / 2);
                }

                vPos = new Vector2(vPos.X, vPos.Y - SharedFonts.GetTextHeightWithoutScreenScale(s.font, s.fSize) / 2); ;

                SharedFonts.DrawString(spriteBatch, s.font, s.szString, vPos + vYOffset,
                                       c,
                                       s.fSize, s.just, false);
            }
        }
    }
}
