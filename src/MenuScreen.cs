using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Collections;
using Microsoft.Xna.Framework.Net;
using System.Diagnostics;
using System.Security.Cryptography;



namespace GameStateManagement
{
    #region MenuScreen
    /// <summary>
    /// Base class for screens that contain a menu of options. The user can
    /// move up and down to select an entry, or cancel to back out of the screen.
    /// </summary>
    internal abstract class MenuScreen : GameScreen
    {
        #region Fields
        // Entries in this menu.
        protected List<MenuEntry> menuEntries = new List<MenuEntry>();

        // The current menu entry being pointed to
        protected int selectedEntry = 0;

        // The start index of what entries should be drawn - allows us to scroll windows
        private int iScrollAmount = 0;

        // The number of entries to print out LCD menu
        private int iScrollWindow = GLOBALS.iDefaultScrollWindowSize;

        // The title of the main menu
        private string menuTitle;

        // font size of menu entries
        private float m_fMenuEntryScale;

        // font size of the menu title
        private float m_fMenuTitleScale;

        // Alignment for menu entries
        private eFontJustification m_FontJustification;

        // Pointer
        protected Texture2D m_Pointer = null;

        // Size of the pointer
        protected float m_fPointerSize = 0;

        /// <summary>
        /// Drives AutoFadeOut, the Invisible early returns in HandleInput and Draw, and the
        /// fMenuAlpha factor used in the alpha helpers and entry drawing.
        /// </summary>
        protected MENUVISIBILITYSTATE m_MenuVisibilityState = new MENUVISIBILITYSTATE ( 5000, 2000 ) ;
        #endregion
        
        #region Properties


        /// <summary>
        /// Gets the list of menu entries, so derived classes can add or change the menu contents.
        /// </summary>
        protected IList<MenuEntry> MenuEntries
        {
            get { return menuEntries; }
        }

        /// <summary>
        /// Gets the amount of the menu to scroll
        /// </summary>
        public int ScrollWindow
        {
            get { return iScrollWindow; }
            // The value is not validated. The scroll position is only re-clamped in
            // AdjustScrollWindow, which runs from HandleInput, so a new size takes effect on the
            // next input pass.
            set { iScrollWindow = value; }
        }

        /// <summary>
        /// AutoFade the menu away so it's out of the way. Often used for in game menus.
        /// </summary>
        protected bool AutoFadeOut
        {
            get
            {
                return m_MenuVisibilityState.AutoFadeOut;
            }
            set
            {
                m_MenuVisibilityState.AutoFadeOut = value ;
            }
        }
        #endregion

        #region Initialization


        /// <summary>
        /// Constructor.
        /// </summary>
        public MenuScreen(string p_menuTitle, float p_fMenuTitleScale, float p_fMenuEntryScale, eFontJustification p_FontJustification)
        {
            this.menuTitle = p_menuTitle ;
            this.m_fMenuEntryScale = p_fMenuEntryScale ;
            this.m_fMenuTitleScale = p_fMenuTitleScale;
            this.m_FontJustification = p_FontJustification;

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }


        /// <summary>
        /// Adds Pointer to the menu, which will draw to the left of the selected entry based on the pointer size.
        /// </summary>
        public void SetPointer ( Texture2D p_Pointer , float p_fPointerSize)
        {
            this.m_Pointer = p_Pointer;
            this.m_fPointerSize = p_fPointerSize ;
        }


        /// <summary>
        /// Make sure that the scroll window is correct
        /// </summary>
        private void AdjustScrollWindow()
        {
            // See if the menu is too far ahead of the scroll
            if (this.selectedEntry < this.iScrollAmount)
            {
                // This keeps the rule iScrollAmount <= selectedEntry < iScrollAmount +
                // iScrollWindow. Moving above the window makes the selection the new top row.
                this.iScrollAmount = this.selectedEntry ;
            }

            // See if the menu item is past the scroll window - if so, increase the scroll amount
            if (this.selectedEntry >= this.iScrollAmount + iScrollWindow )
            {
                // Moving below the window makes the selection the bottom row. With a window of 5,
                // selection 7 and scroll 0, the scroll becomes 3 and rows 3..7 show.
                this.iScrollAmount = this.selectedEntry - iScrollWindow + 1 ;
            }
        }


        /// <summary>
        /// See if a string passed in from testexecutor matches one of the menu items - if so, select it!
        /// </summary>
        [Conditional("DEBUG")]
        void CheckTestExecutorComponent()
        {
            // Because of the Conditional attribute, the call in HandleInput is left out of
            // non-DEBUG builds, along with this whole lookup.
            string sEntry;
            if ( GLOBALS.TestExecutorComponent.ScreenNeedsToMakeSelection(out sEntry) )
            {
                foreach ( MenuEntry entry in MenuEntries )
                {
                    if ( HELPER.StringsAreIdenticalI ( entry.Text, sEntry) )
                    {
                        // IndexOf finds the first equal entry. The entry's own handler is then
                        // called directly, so an override of MenuScreen.OnSelectEntry is not
                        // involved.
                        selectedEntry = menuEntries.IndexOf(entry) ;
                        entry.OnSelectEntry(PlayerIndex.One) ;
                        // This is reached only on a match, and the break stops later entries from
                        // also firing. With no match, the request is left as it was.
                        GLOBALS.TestExecutorComponent.ScreenIsDoneMakingSelection();
                        break ;
                    }
                }
            }   
        }

        #endregion

        #region Update and Handle Input
        /// <summary>
        /// Responds to user input, changing the selected entry and accepting
        /// or cancelling the menu.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // An invisible menu ignores all input, including cancel.
            if (this.m_MenuVisibilityState.GetState() == MenuVisibilityState.Invisible)
                return;

            CheckTestExecutorComponent();

            // Move to the previous menu entry
            if (input.IsMenuUp(ControllingPlayer))
            {
                // Single steps wrap: up from the first entry goes to the last.
                selectedEntry--;

                if (selectedEntry < 0)
                    selectedEntry = menuEntries.Count - 1 ;
            }

            // Move the select up by the scroll window amount
            if ( input.IsMenuUpBig ( ControllingPlayer ) ) 
            {
                // Page steps clamp instead of wrapping. With 10 entries and a window of 4, paging
                // up from 2 gives 0 and paging down from 8 gives 9.
                selectedEntry -= this.iScrollWindow ;
                if ( selectedEntry < 0 )
                    selectedEntry = 0 ;
            }

            // Go to the next menu entry
            if (input.IsMenuDown(ControllingPlayer))
            {
                // Down from the last entry wraps to the first.
                selectedEntry++;

                if (selectedEntry >= menuEntries.Count)
                    selectedEntry = 0 ;
            }


            // Move the select down by the scroll window amount
            if ( input.IsMenuDownBig ( ControllingPlayer ) )
            {
                selectedEntry += this.iScrollWindow ;
                if ( selectedEntry >= this.menuEntries.Count )
                    selectedEntry = menuEntries.Count - 1 ;
            }


            // If we moved, play a whistley "woop!" sound, buuttttt... we could be actually calling
            // a function that changes the sound levels, like the video menu, and that'll get confusing
            // to a user when changing the level changes the sound volume
            if (input.IsMenuUp(ControllingPlayer) || input.IsMenuUpBig(ControllingPlayer) ||
                input.IsMenuDown(ControllingPlayer) || input.IsMenuDownBig(ControllingPlayer))
            {
                bool bDontPlaySound = false;

                // Only the first entry's text is checked for these cases.
                if (menuEntries.Count > 0 && HELPER.StringsAreIdenticalI(menuEntries[0].Text, "Dummy"))
                    bDontPlaySound = true;

                if (menuEntries.Count > 0 && HELPER.StringsAreIdenticalI(menuEntries[0].Text, ""))
                    bDontPlaySound = true;

                // If there's only one menu item, don't play the woop sound, because it's stupid
                if (menuEntries.Count < 2)
                    bDontPlaySound = true;

                if (!bDontPlaySound)
                    SharedSounds.PlayCue("MenuMove");
            }

            // This runs after every move so that the iScrollAmount read in DrawMenuItems already
            // contains the selection.
            AdjustScrollWindow();



            // they pressed select
            PlayerIndex playerIndex;
            // Only one action runs per call, in this order of priority, and cancel comes last.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                OnSelectEntry(selectedEntry, playerIndex);
            }
            else if (input.IsMenuRight(ControllingPlayer, out playerIndex))
            {
                OnSmallIncreaseEntry(selectedEntry, playerIndex);
            }
            else if (input.IsMenuLeft(ControllingPlayer, out playerIndex))
            {
                OnSmallDecreaseEntry(selectedEntry, playerIndex);
            }
            else if (input.IsMenuRightShoulder(ControllingPlayer))
            {
                // The shoulder and trigger checks have no out parameter. playerIndex here holds
                // whatever IsMenuLeft wrote just before.
                OnLargeIncreaseEntry(selectedEntry, playerIndex);
            }
            else if (input.IsMenuLeftShoulder(ControllingPlayer))
            {
                OnLargeDecreaseEntry(selectedEntry, playerIndex);
            }
            else if (input.IsMenuRightTrigger(ControllingPlayer))
            {
                OnHugeIncreaseEntry(selectedEntry, playerIndex);
            }
            else if (input.IsMenuLeftTrigger(ControllingPlayer))
            {
                OnHugeDecreaseEntry(selectedEntry, playerIndex);
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                // The cue plays before OnCancel, so it is heard even when an override does not
                // exit.
                SharedSounds.PlayCue("MenuBack");
                OnCancel(playerIndex);
            }
        }


        /// <summary>
        /// Handler for when the user has chosen a menu entry.
        /// </summary>
        protected virtual void OnSelectEntry(int entryIndex, PlayerIndex playerIndex)
        {
            // Every handler acts on selectedEntry, not entryIndex; calls from HandleInput pass the
            // same value. The Count guard avoids indexing an empty list.
            if (menuEntries.Count == 0)
                return;

            menuEntries[selectedEntry].OnSelectEntry(playerIndex);
        }


        /// <summary>
        /// Handler for when the user presses right on a LCD entry
        /// </summary>
        protected virtual void OnSmallIncreaseEntry(int entryIndex, PlayerIndex playerIndex)
        {
            if (menuEntries.Count == 0)
                return;

            menuEntries[selectedEntry].OnSmallIncreaseEntry(playerIndex);
        }


        /// <summary>
        /// Handler for when the user presses left on a LCD entry
        /// </summary>
        protected virtual void OnSmallDecreaseEntry(int entryIndex, PlayerIndex playerIndex)
        {
            if (menuEntries.Count == 0)
                return;

            menuEntries[selectedEntry].OnSmallDecreaseEntry(playerIndex);
        }


        /// <summary>
        /// Handler for when the user presses the right shoulder on a LCD entry
        /// </summary>
        protected virtual void OnLargeIncreaseEntry(int entryIndex, PlayerIndex playerIndex)
        {
            if (menuEntries.Count == 0)
                return;

            menuEntries[selectedEntry].OnLargeIncreaseEntry(playerIndex);
        }


        /// <summary>
        /// Handler for when the user presses the left shoulder on a LCD entry
        /// </summary>
        protected virtual void OnLargeDecreaseEntry(int entryIndex, PlayerIndex playerIndex)
        {
            if (menuEntries.Count == 0)
                return;

            menuEntries[selectedEntry].OnLargeDecreaseEntry(playerIndex);
        }


        /// <summary>
        /// Handler for when the user presses the right trigger on a LCD entry
        /// </summary>
        protected virtual void OnHugeIncreaseEntry(int entryIndex, PlayerIndex playerIndex)
        {
            if (menuEntries.Count == 0)
                return;

            menuEntries[selectedEntry].OnHugeIncreaseEntry(playerIndex);
        }


        /// <summary>
        /// Handler for when the user presses the left trigger on a LCD entry
        /// </summary>
        protected virtual void OnHugeDecreaseEntry(int entryIndex, PlayerIndex playerIndex)
        {
            if (menuEntries.Count == 0)
                return;

            menuEntries[selectedEntry].OnHugeDecreaseEntry(playerIndex);
        }


        /// <summary>
        /// Handler for when the user has cancelled the menu.
        /// </summary>
        protected virtual void OnCancel(PlayerIndex playerIndex)
        {
            // Default behaviour for cancel is to close this screen.
            ExitScreen();
        }


        /// <summary>
        /// Helper overload makes it easy to use OnCancel as a MenuEntry event handler.
        /// </summary>
        protected void OnCancel(object sender, PlayerIndexEventArgs e)
        {
            // This matches the EventHandler<PlayerIndexEventArgs> shape so it can be attached to a
            // MenuEntry event.
            OnCancel(e.PlayerIndex);
        }

        #endregion

        #region Update and Draw


        /// <summary>
        /// Updates the menu.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // The visibility state advances every frame, even while the menu is hidden.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            this.m_MenuVisibilityState.Update();

            // Update each nested MenuEntry object.
            for (int i = 0; i < menuEntries.Count; i++)
            {
                // When the screen is inactive, no entry is updated as selected.
                bool isSelected = IsActive && (i == selectedEntry);

                menuEntries[i].Update(isSelected, gameTime);
            }
        }


        /// <summary>
        /// Returns the menu alpha as a float by default, is the Transition Alpha * the menu visiblity alpha
        /// </summary>
        protected float GetAlphaAsFloat()
        {
            float fAlpha = this.TransitionAlpha;
            // The result is TransitionAlpha scaled by the visibility alpha, not normalised.
            fAlpha *= this.m_MenuVisibilityState.GetInfo().fMenuAlpha;

            return fAlpha;
        }

        /// <summary>
        /// Returns the menu alpha as a byte by default, is the Transition Alpha * the menu visiblity alpha
        /// </summary>
        protected byte GetAlphaAsByte()
        {
            float fAlpha = this.TransitionAlpha;
            fAlpha *= this.m_MenuVisibilityState.GetInfo().fMenuAlpha;

            // The cast truncates: 200 × 0.5 gives 100, and 200 × 0.499 gives 99.
            byte bAlpha = (byte)fAlpha;
            return bAlpha;

        }


        #region Drawing Functions - each can be independently overriden for customization

        /// <summary>
        /// Draws the menu items. Calls spritebatch.Begin, and leaves it open for the title to be drawn.
        /// </summary>
        private void DrawMenuItems(GameTime gameTime, eFontJustification just, float fHeightOfTitleFont, float transitionOffset, SpriteBatch spriteBatch )
        {
            float fMenuItemX = 0;
            float fMenuItemY = 0;

            // Calculate the center of the menu item
            if (just == eFontJustification.Left)
                fMenuItemX = -ScreenMath.m_vLogicalScreenDims.X / 2 * GLOBALS.fSafeAreaPercentage ;
            else
                fMenuItemX = 0;

            // Items start one title-line height below the top of the safe area.
            fMenuItemY = -ScreenMath.m_vLogicalScreenDims.Y / 2 * GLOBALS.fSafeAreaPercentage + fHeightOfTitleFont ;

            Vector2 vMenuItemPos = new Vector2(fMenuItemX, fMenuItemY);

            // Squared transition offset: items slide up to 64 units left while active and up to
            // 128 units right otherwise.
            if (this.ScreenState == ScreenState.Active)
                vMenuItemPos.X -= transitionOffset * 64;
            else
                vMenuItemPos.X += transitionOffset * 128;


            // This variable maintains where we're actually drawing our menu items
            Vector2 vRunningMenuItemPos = vMenuItemPos;


            #region Setup items to actually draw
            // Add our menu entries
            spriteBatch.Begin();

            // Calculate where to begin and stop drawing items
            int iDrawBegin, iDrawEnd;

            // When every entry fits, the scroll amount is ignored. Otherwise exactly iScrollWindow
            // rows are drawn from iScrollAmount: with 12 entries, a window of 5 and scroll 3, rows
            // 3..7 are drawn. Each row advances by 1.2 times its entry height.
            if (this.menuEntries.Count <= this.iScrollWindow)
            {
                iDrawBegin = 0;
                iDrawEnd = MenuEntries.Count - 1;
            }
            else
            {
                iDrawBegin = this.iScrollAmount;
                iDrawEnd = this.iScrollAmount + this.iScrollWindow - 1;
            }

            // Draw from begin to end
            for (int i = iDrawBegin; i <= iDrawEnd; i++)
            {
                MenuEntry entry = menuEntries[i];

                bool isSelected = IsActive && (i == selectedEntry);

                Color color;

                // With a pointer set, selection is not shown by colour or by alpha fade here.
                if (m_Pointer != null)
                {
                    color = GLOBALS.FontColorMenuEntryUnselected ;
                }
                else
                {
                color = isSelected ? GLOBALS.FontColorMenuEntrySelected : GLOBALS.FontColorMenuEntryUnselected;
                }

                bool bDoAlphaFade = true;
                if (m_Pointer != null)
                    bDoAlphaFade = false ;


                // Adjust the entry scale
                menuEntries[i].SetScale ( m_fMenuEntryScale ) ;


                // Draw it
                entry.Draw(this.ScreenManager, vRunningMenuItemPos, color, TransitionAlpha, m_MenuVisibilityState.GetInfo().fMenuAlpha, just, isSelected, bDoAlphaFade, gameTime);

                // Move it down so the next item is below it
                vRunningMenuItemPos.Y += 1.2f * ScreenMath.ScreenToLogicalSize(entry.GetHeight());

            }
            #endregion



            // Both arrows use entry 0's height for every row.
            if (menuEntries.Count > 0)
            {
                float fTriangleSize = 10;
                float fHeightOfEntry = ScreenMath.ScreenToLogicalSize(menuEntries[0].GetHeight());

                // Draw the triangle above the menu
                if (this.iScrollAmount > 0)
                {
                    // The up arrow sits half a row above the first drawn item whenever the view is
                    // scrolled.
                    Vector2 vTriangleUpLocation = new Vector2(vMenuItemPos.X + fTriangleSize / 2, vMenuItemPos.Y - fHeightOfEntry / 2 * 1.2f);
                    HELPER.DrawSprite(spriteBatch, SharedGraphics.m_TriangleUp, fTriangleSize, vTriangleUpLocation, 0, SpriteEffects.None, Color.White);
                }

                // Draw the triangle below the menu
                if (iDrawEnd < this.menuEntries.Count - 1)
                {
                    // The down arrow sits below the last drawn row. It is pushed further down by
                    // twice fMenuScaleAddForSelected so that an enlarged selected entry does not
                    // cover it.
                    Vector2 vTriangleDownLocation = new Vector2(vMenuItemPos.X + fTriangleSize / 2, vRunningMenuItemPos.Y + fHeightOfEntry / 2 * 1.2f * (1+GLOBALS.fMenuScaleAddForSelected*2));
                    HELPER.DrawSprite(spriteBatch, SharedGraphics.m_TriangleDown, fTriangleSize, vTriangleDownLocation, 0, SpriteEffects.None, Color.White);
                }
            }
        }


        /// <summary>
        /// Draws the menu title. Assumes spritebatch.Begin has already been called, and will call spritebatch.End()
        /// </summary>
        private void DrawMenuTitle ( SpriteBatch spriteBatch, float fHeightOfTitleFont, float transitionOffset)
        {
            // Calculate location and scale of title text
            float fMenuTitleX = 0 ;
            // The title is centred vertically in the band that DrawMenuItems left above the items.
            float fMenuTitleY = -ScreenMath.m_vLogicalScreenDims.Y / 2 * GLOBALS.fSafeAreaPercentage + fHeightOfTitleFont / 2 ;

            Vector2 vMenuTitlePos = new Vector2(fMenuTitleX, fMenuTitleY);

            // Draw the menu title
            Color underShadowColor = new Color(255, 255, 255, TransitionAlpha);
            // The shadow is drawn first so the title text overlays it.
            Color shadowColor = new Color(0, 0, 0, TransitionAlpha);

            // Move the menu entries up based on the transition
            vMenuTitlePos.Y -= transitionOffset * 10;

            Vector2 vMenuTitleShadowPos = vMenuTitlePos + GLOBALS.vMenuShadowOffset;

            // draw shadow behind title
            SharedFonts.DrawString(spriteBatch, GLOBALS.FontMainMenuTitle, menuTitle, vMenuTitleShadowPos, shadowColor, this.m_fMenuTitleScale * ScreenMath.ScaleFactorVs640(), eFontJustification.Center, false);

            // draw title
            SharedFonts.DrawString(spriteBatch, GLOBALS.FontMainMenuTitle, menuTitle, vMenuTitlePos, underShadowColor, this.m_fMenuTitleScale * ScreenMath.ScaleFactorVs640(), eFontJustification.Center, false);

            // This closes the batch that DrawMenuItems opened, so the two calls must stay in that
            // order.
            spriteBatch.End() ;

            
        }


        /// <summary>
        /// Menus draw no help glyphs.
        /// </summary>
        public override void DrawHelpGlyphs(SpriteBatch spriteBatch, GameTime gameTime)
        {
        }


        /// <summary>
        /// Draws the menu.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Nothing is drawn while the menu is invisible or while another screen has focus.
            if (this.m_MenuVisibilityState.GetState() == MenuVisibilityState.Invisible)
                return ;

            if (IsActive == false)
                return;

            base.Draw(gameTime);

            // Make the menu slide into place during transitions, using a
            // power curve to make things look more interesting (this makes
            // the movement slow down as it nears the end).
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);


            // Spritebatch to use
            SpriteBatch spriteBatch = this.ScreenManager.SpriteBatch ;
            SpriteFont font = SharedFonts.GetSpritefontFromEnum ( GLOBALS.FontMainMenuTitle ) ;
            // This is the title's line height at its drawn scale, converted to logical units. It
            // sizes both the title band and the start of the items.
            float fHeightOfTitleFont = ScreenMath.ScreenToLogicalSize ( m_fMenuTitleScale * font.LineSpacing * ScreenMath.ScaleFactorVs640()) ;

            // This opens the sprite batch, and DrawMenuTitle ends it.
            DrawMenuItems(gameTime, this.m_FontJustification , fHeightOfTitleFont, transitionOffset, spriteBatch) ;

            DrawMenuTitle(spriteBatch, fHeightOfTitleFont, transitionOffset);          
        }
        #endregion

        #endregion
    }
    #endregion
}
