/*
 * Reads animation definitions from an XML file into m_AnimationData as FullAnimation objects, then
 * loads each one in turn before returning, optionally drawing a progress screen between them.
 * Initialize has to be the entry point, because it stores the content root path that every
 * FullAnimation is built with and the ScreenManager that DrawAFrame draws through, and only then
 * calls LoadAnimationData. Once loading is done, callers look up entries by name through
 * GetAnimationIndex and GetRandomizeRotation, or read the public list directly.
 */
#region Using Statements
using System;
using System.Threading;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using System.Xml.Linq;
#endregion

namespace GameStateManagement
{
    class SharedAnimations
    {
        ScreenManager screenManager;
        
        /// <summary>
        /// Filled by LoadAnimationData and never cleared, so entries from every loaded XML file
        /// build up in one list, and an index from GetAnimationIndex points into that combined
        /// list.
        /// </summary>
        public List<FullAnimation> m_AnimationData = new List<FullAnimation>();
        
        /// <summary>
        /// Progress of the current load from 0 to 100, counted over the whole list rather than only
        /// the current file.
        /// </summary>
        int iLoadingPercentage;

        string m_szContentRootPath;
        /// <summary>
        /// Linear scan that returns the first entry whose name matches under
        /// HELPER.StringsAreIdenticalI, or -1 when none does, so callers must check for -1 before
        /// indexing m_AnimationData.
        /// </summary>
        public int GetAnimationIndex(string szName)
        {
            for (int i = 0; i < m_AnimationData.Count; i++)
            {
                if (HELPER.StringsAreIdenticalI(m_AnimationData[i].szName, szName))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns false both when the named animation is absent and when it exists but has no
        /// RANDOMIZEROTATION set, so the result cannot tell the two cases apart.
        /// </summary>
        public bool GetRandomizeRotation(string szName)
        {
            for (int i = 0; i < m_AnimationData.Count; i++)
            {
                if (HELPER.StringsAreIdenticalI(m_AnimationData[i].szName, szName))
                {
                    return m_AnimationData[i].bRandomizeRotation;
                }
            }
            return false;
        }

        public int AnimationCount
        {
            get
            {
                return m_AnimationData.Count;
            }
        }
        /// <summary>
        /// Maps a 0–100 progress value into the sub-range given for this file, using integer
        /// arithmetic. For example, start 50, stop 100 and 40 percent give 50 + (50 * 40) / 100 =
        /// 70.
        /// </summary>
        void DrawAFrame(int iPercentage, int iRangeStart, int iRangeStop)
        {
            int iAdjustedRangePercentage;
            int iRange = iRangeStop - iRangeStart;

            iAdjustedRangePercentage = iRangeStart + (((iRange) * iPercentage) / 100);

            SpriteBatch spriteBatch = screenManager.SpriteBatch;
            // LoadAnimationData blocks the calling thread until every animation is loaded, so the
            // normal draw loop cannot run during loading; this method clears, draws and calls
            // Present itself so each progress frame is actually shown.
            GLOBALS.GraphicsDevice.Clear(Color.Black);
            spriteBatch.Begin();

            HELPER.DrawSprite(spriteBatch, SharedGraphics.m_HelpScreenFreestyle,
                   ScreenMath.m_vLogicalScreenDims.X,
                    Vector2.Zero, 0f, SpriteEffects.None,
                    Color.White);

            SharedFonts.DrawString(spriteBatch, GLOBALS.FontLoadingScreen,
                "Loading: " + iAdjustedRangePercentage + "%",
                new Vector2(0, -35),
                GLOBALS.FontLoadingScreenColor, 0.5f * ScreenMath.ScaleFactorVs640(),
                eFontJustification.Center, false);

            spriteBatch.End();
            GLOBALS.GraphicsDevice.Present();
        }

        void LoadAnimationData(string szXMLFile, bool bShowLoadingScreen)
        {
            bool bLoadingStandingAnims;

            // The file Content/XML/Animations.XML is shown as the second half of the loading bar
            // (50–100), and any other file as the first half (0–50).
            bLoadingStandingAnims = HELPER.StringsAreIdenticalI(szXMLFile, "Content/XML/Animations.XML");

            Timer timerLoading = new Timer();
            Timer timerRendering = new Timer();

            // XElement.Load throws if the file cannot be read or is not well-formed XML, and
            // nothing here catches that.
            XElement root = XElement.Load(szXMLFile);

            IEnumerable<XElement> AllEntries =
                from el in root.Elements("FULLANIMATIONDATA")
                select el;

            foreach (XElement el in AllEntries)
            {
                // Each FullAnimation gets the content root path stored by Initialize, so
                // Initialize must run before this method.
                FullAnimation newAnimation = new FullAnimation(m_szContentRootPath);

                // The string casts give null for a missing element, but the int and float casts
                // below throw when their element is absent, so NAME-style text fields are optional
                // while SUBANIMATIONS, STARTFRAME, ENDFRAME and SLIDE with X, Y and Z are
                // required.
                newAnimation.szName = (string)el.Element("NAME");
                newAnimation.szMenuName = (string)el.Element("MENUNAME");
                newAnimation.szMenuHelpText = (string)el.Element("MENUHELPTEXT");
                newAnimation.szCueName = (string)el.Element("CUENAME");
                newAnimation.iNumSubAnimations = (int)el.Element("SUBANIMATIONS");
                if (HELPER.StringsAreIdenticalI((string)el.Element("RANDOMIZEROTATION"), "true"))
                {
                    newAnimation.bRandomizeRotation = true;
                }

                // ANIMATIONTYPE is also required, because ToLower on the null returned for a
                // missing element throws. A value other than looping or pingpong leaves
                // animationType at whatever FullAnimation sets by default.
                string inputText = ((string)el.Element("ANIMATIONTYPE")).ToLower();
                switch (inputText)
                {
                    case "looping": newAnimation.animationType = AnimationType.Looping; break;
                    case "pingpong": newAnimation.animationType = AnimationType.PingPong; break;
                }


                newAnimation.iStartFrame = (int)el.Element("STARTFRAME");
                newAnimation.iEndFrame = (int)el.Element("ENDFRAME");

                XElement tempEl = el.Element("SLIDE");
                newAnimation.vSlide.X = (float)tempEl.Element("X");
                newAnimation.vSlide.Y = (float)tempEl.Element("Y");
                newAnimation.vSlide.Z = (float)tempEl.Element("Z");

                // OFFSET and ROTATION are optional; when either is absent, its vector keeps the
                // value FullAnimation gives it by default.
                tempEl = el.Element("OFFSET");
                if (tempEl != null)
                {
                    newAnimation.vOffset.X = (float)tempEl.Element("X");
                    newAnimation.vOffset.Y = (float)tempEl.Element("Y");
                    newAnimation.vOffset.Z = (float)tempEl.Element("Z");
                }

                tempEl = el.Element("ROTATION");
                if (tempEl != null)
                {
                    newAnimation.vRotation.X = (float)tempEl.Element("X");
                    newAnimation.vRotation.Y = (float)tempEl.Element("Y");
                    newAnimation.vRotation.Z = (float)tempEl.Element("Z");
                }
                XElement element;

                bool bShortAnimation = false;
                element = el.Element("ISSHORT");
                if (element != null)
                {
                    bShortAnimation = true;
                }

                // The same pattern applies to BODYPART, STICKPOS and BUTTON: each is optional, its
                // value is lowercased before matching, and an unrecognised value leaves the field
                // unchanged.
                element = el.Element("BODYPART");
                if (element != null)
                {
                    string szInput = (string)element;
                    switch (szInput.ToLower())
                    {
                        case "root": newAnimation.BodyPart = AnimationBodyPartID.Root; break;
                        case "head": newAnimation.BodyPart = AnimationBodyPartID.Head; break;
                        case "arms": newAnimation.BodyPart = AnimationBodyPartID.Arms; break;
                        case "legs": newAnimation.BodyPart = AnimationBodyPartID.Legs; break;
                    }
                }

                element = el.Element("STICKPOS");
                if (element != null)
                {
                    string szInput = (string)element;
                    switch (szInput.ToLower())
                    {
                        case "none": newAnimation.StickPos = StickPos.None; break;
                        case "up": newAnimation.StickPos = StickPos.Up; break;
                        case "down": newAnimation.StickPos = StickPos.Down; break;
                        case "left": newAnimation.StickPos = StickPos.Left; break;
                        case "right": newAnimation.StickPos = StickPos.Right; break;
                        case "upleft": newAnimation.StickPos = StickPos.UpLeft; break;
                        case "upright": newAnimation.StickPos = StickPos.UpRight; break;
                        case "downleft": newAnimation.StickPos = StickPos.DownLeft; break;
                        case "downright": newAnimation.StickPos = StickPos.DownRight; break;
                    }
                }

                element = el.Element("BUTTON");
                if (element != null)
                {
                    string szInput = (string)element;
                    switch (szInput.ToLower())
                    {
                        case "a": newAnimation.Buttons = Buttons.A; break;
                        case "b": newAnimation.Buttons = Buttons.B; break;
                        case "x": newAnimation.Buttons = Buttons.X; break;
                        case "y": newAnimation.Buttons = Buttons.Y; break;
                        // The short names rb and lb map to the right and left shoulder buttons.
                        case "rb": newAnimation.Buttons = Buttons.RightShoulder; break;
                        case "lb": newAnimation.Buttons = Buttons.LeftShoulder; break;
                    }
                }


                m_AnimationData.Add(newAnimation);
            }
            {
                int iStart, iStop;

                if (!bLoadingStandingAnims)
                {
                    iStart = 0;
                    iStop = 50;
                }
                else
                {
                    iStart = 50;
                    iStop = 100;
                }


                // Start the loading
                if (bShowLoadingScreen)
                {
                    // Draws the empty bar at the start of this file's range before any animation
                    // data is processed.
                    DrawAFrame(0, iStart, iStop);
                }
                {
                    int iCount = 0;
                    foreach (FullAnimation anim in m_AnimationData)
                    {
                        // Every entry in the list is started one at a time, and the loop polls
                        // bIsLoaded every 10 ms, so only one loader thread runs at a time and this
                        // loop does not move on until the current one reports it is done.
                        anim.StartLoadAndProcessDataThread();

                        while (!anim.bIsLoaded)
                        {
                            Thread.Sleep(10);
                        }

                        iCount++;
                        // Rough updating... might not use the proper amount!
                        iLoadingPercentage = (100 * iCount) / m_AnimationData.Count;

                        if (bShowLoadingScreen)
                        {
                            DrawAFrame(iLoadingPercentage, iStart, iStop);
                        }
                    }
                    // Ensure it has finsihed as expected
                    foreach (FullAnimation anim in m_AnimationData)
                    {
                        while (!anim.bIsLoaded)
                        {
                            Thread.Sleep(10);
                        }
                    }
                }
            }
        }
        #region Init

        /// <summary>
        /// Stores the content root and screen manager first, because LoadAnimationData and
        /// DrawAFrame both depend on them. The call returns only after all animations are loaded.
        /// </summary>
        public void Initialize(string szContentRootPath, string szXMLFile, ScreenManager s, bool bDisplayLoadingScreen)
        {
            m_szContentRootPath = szContentRootPath;
            screenManager = s;

            LoadAnimationData(szXMLFile, bDisplayLoadingScreen);
        }
        #endregion
    }
}
