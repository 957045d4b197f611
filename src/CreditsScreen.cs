/*
 * Scrolls a list of credit lines read from Content/XML/Credits.xml and starts the scroll again
 * once every line has passed. LoadContent builds the line list and the scroll settings. The first
 * Update records the start time, and Draw then places each line from the time elapsed since that
 * start. Pressing A, B, X, Y, Start or Back exits the screen, and unloading raises MenuItemChosen
 * and sets the "Pitch" sound variable back to 1.0.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion

namespace GameStateManagement
{
    class CreditsScreen : MenuScreen
    {
        const float fStartBelowScreenAmount = 5.0f;

        public CreditsScreen()
            : base("Credits", GLOBALS.fMenuDefaultTitleScale, 1.0f, GLOBALS.DefaultFontJustification)
        {
            // Draw here never calls base.Draw, so this single menu entry is never drawn.
            MenuEntry En = new MenuEntry("Dummy");
            MenuEntries.Add(En);
        }

        public event EventHandler MenuItemChosen;
        float fTopOfScreenBuffer = 10.0f;
        /// <summary>
        /// Lines begin fStartBelowScreenAmount past the half-height edge, so the first line enters
        /// from just outside the drawn range.
        /// </summary>
        float fStartScreenPosition = ScreenMath.m_vLogicalScreenDims.Y / 2.0f + fStartBelowScreenAmount;
        /// <summary>
        /// Left-justified lines start 80% of the way from the center to the left edge; with a
        /// logical width of 640 this gives -256.
        /// </summary>
        float fLeftJustify = - (ScreenMath.m_vLogicalScreenDims.X / 2.0f) * 0.8f;

        List<CREDITLINE> m_CreditsList = new List<CREDITLINE>();
        TimeSpan tsInitial = TimeSpan.Zero;
        bool m_bFinishedDeferredInit = false;
        CREDITSETTINGS m_CS = new CREDITSETTINGS();

        /// <summary>
        /// Do initial setup here that's better done once the first draw call is entered.  Deferred
        /// initialization avoids the screen from appearing stuck after a screen transition
        /// occurs
        /// </summary>
        private void DeferredInit(GameTime gameTime)
        {
            // Scrolling is measured from this moment; without it tsInitial would stay zero and the
            // offset would include all game time before the screen opened.
            tsInitial = gameTime.TotalGameTime;
            m_bFinishedDeferredInit = true;
        }

        public override void LoadContent()
        {
            XElement doc = XElement.Load("Content/XML/Credits.xml");

            m_CS.fDefaultFontSize = (float)doc.Element("DEFAULTFONTSIZE");
            m_CS.fLineSpacing = (float)doc.Element("LINESPACING");
            m_CS.fScrollPerSecond = (float)doc.Element("SCROLLPERSECOND");

            IEnumerable<XElement> els =
            from el in doc.Elements("CL")
            select el;
            CREDITLINE clTemp = new CREDITLINE();
            foreach (XElement el in els)
            {
                clTemp.sz = (string)el.Element("TEXT");

                string s = (string)el.Element("JUST");
                // clTemp is reused for every line, so a line whose JUST value is neither left nor
                // center keeps the justification set for the line before it.
                switch (s.ToLower())
                {
                    case "left":
                        clTemp.eJust = eFontJustification.Left;
                        break;
                    case "center":
                        clTemp.eJust = eFontJustification.Center;
                        break;
                    
                }

                // SIZE is optional on each line; when it is missing the line uses DEFAULTFONTSIZE.
                if (el.Element("SIZE") != null)
                {
                    clTemp.fSize = (float)el.Element("SIZE");
                }
                else
                {
                    clTemp.fSize = m_CS.fDefaultFontSize;
                }

                m_CreditsList.Add(clTemp);

            }

            // Resets the game's elapsed-time tracking so the time spent loading the XML is not
            // treated as one long frame.
            ScreenManager.Game.ResetElapsedTime();

        }


        public override void UnloadContent()
        {
            MenuItemChosen(null, null);
            StopMusic();
        }

        private void StopMusic()
        {
            SharedSounds.SetGlobalVariable("Pitch", 1.0f);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if (!m_bFinishedDeferredInit)
            {
                DeferredInit(gameTime);
            }

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }


        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            if (input.IsNewButtonPress(Buttons.A, ControllingPlayer, out playerIndex) ||
                input.IsNewButtonPress(Buttons.B, ControllingPlayer, out playerIndex) ||
                input.IsNewButtonPress(Buttons.X, ControllingPlayer, out playerIndex) ||
                input.IsNewButtonPress(Buttons.Y, ControllingPlayer, out playerIndex) ||
                input.IsNewButtonPress(Buttons.Start, ControllingPlayer, out playerIndex) ||
                input.IsNewButtonPress(Buttons.Back, ControllingPlayer, out playerIndex))
            {
                ExitScreen();
            }
            else
            {
                base.HandleInput(input);
            }
        }

        private void DrawStuffs(GameTime gameTime)
        {
            Vector2 position = new Vector2();
            // The first line's Y is the start position minus elapsed seconds times the scroll
            // rate; at 20 units per second, after 3 seconds it sits 60 units below
            // fStartScreenPosition.
            position.Y = fStartScreenPosition - (float)((
                gameTime.TotalGameTime.TotalSeconds - this.tsInitial.TotalSeconds) * m_CS.fScrollPerSecond);

            float fStartDraw = ScreenMath.m_vLogicalScreenDims.Y / 2.0f;
            float fEndDraw = -(ScreenMath.m_vLogicalScreenDims.Y / 2.0f + this.fTopOfScreenBuffer);
            
            foreach (CREDITLINE cl in m_CreditsList)
            {
                if (cl.eJust == eFontJustification.Center)
                {
                    position.X = 0.0f;
                }
                else
                {
                    position.X = fLeftJustify;
                }
                
                // Only lines strictly between the half-height edge and the far edge plus
                // fTopOfScreenBuffer are drawn, but lines outside that range still advance the
                // position.
                if (position.Y < fStartDraw && position.Y > fEndDraw)
                {
                    SharedFonts.DrawString(
                        this.ScreenManager.SpriteBatch,
                        GLOBALS.FontCredits,
                        cl.sz, 
                        position,
                        GLOBALS.FontCreditsColor, 
                        cl.fSize * ScreenMath.ScaleFactorVs640(), 
                        cl.eJust);
                }

                // Each later line sits fLineSpacing further along Y than the one before it.
                position.Y = position.Y + m_CS.fLineSpacing;
            }

            // After the loop, position.Y is one spacing past the last line; once that point is
            // beyond fEndDraw every line has scrolled off, so the start time resets and the
            // credits scroll again from the top.
            if (position.Y < fEndDraw)
            {
                tsInitial = gameTime.TotalGameTime;
            }
        }

        public override void Draw(GameTime gameTime)
        {
            if (m_bFinishedDeferredInit)
            {
                // Credits are drawn only while the screen is active or transitioning on, not while
                // it is transitioning off or hidden.
                if (ScreenState == GameStateManagement.ScreenState.Active ||
                    ScreenState == GameStateManagement.ScreenState.TransitionOn)
                {
                    this.DrawStuffs(gameTime);
                }
            }
        }
    }
}
