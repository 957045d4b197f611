/*
 * Builds one of two popup menus, chosen by its title string, and reports the player's pick to
 * whoever subscribes to MenuItemsChosen as a list of choice indices. A "Start Dance" menu lists a
 * music-browsing entry followed by one entry per shared animation. A "Synchronization" menu offers
 * two modes. Picking the browse entry opens PlayCustomMusicChoicesScreen, whose result returns
 * through CustomMusicSelected as the list [-2] carrying the chosen song or song collection.
 * Cancelling reports [-1], and every reported outcome except a declined browse closes this screen.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace GameStateManagement
{
    class DanceChoicesScreen : MenuScreen
    {
        /// <summary>
        /// Raised once with the outcome: the caller's list plus the new index on a normal pick,
        /// [-1] on cancel, or [-2] with a user object after custom music was chosen.
        /// </summary>
        public event EventHandler<NestedMenuChoiceEventArgs> MenuItemsChosen;
        /// <summary>
        /// Holds the caller's list itself, not a copy, so the new choice is appended to the list
        /// the caller passed in; null is replaced by a fresh list on first selection.
        /// </summary>
        List<int> m_PreviousChoices;
        String m_szTitle;
        public DanceChoicesScreen(String p_szTitle, List<int> PreviousChoices)
            : base(p_szTitle, GLOBALS.fMenuDefaultTitleScale, GLOBALS.fDanceChoicesMenuScaleReal, GLOBALS.DefaultFontJustification)
        {
            IsPopup = true;
            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);

            m_szTitle = p_szTitle;
            // The title decides both which entries are built here and how meSelected interprets
            // the selected index, so the two switches must use the same strings.
            switch (m_szTitle)
            {
                case "Start Dance":

                    // Entry 0 is always the browse entry, which shifts every animation entry down
                    // by one; meSelected subtracts that offset.
                    AddMenuEntry(!TrialMode.IsTrialMode, "[Browse My Own Music...]", "Avatars will dance to music on your Xbox 360 or a PC");
                    for (int i = 0; i < GLOBALS.SharedFullAnimations.m_AnimationData.Count; i++)
                    {
                        bool bEnabled = true;
                        // In trial mode only the first iNumTrialSongs animations stay selectable;
                        // for example, with a limit of 3, indices 0 to 2 are enabled and 3 onward
                        // are shown disabled.
                        if (TrialMode.IsTrialMode && i >= GLOBALS.iNumTrialSongs)
                        {
                            bEnabled = false;
                        }
                        FullAnimation fa = GLOBALS.SharedFullAnimations.m_AnimationData[i];
                        AddMenuEntry(bEnabled, fa.szMenuName, fa.szMenuHelpText);
                    }
                    break;

                case "Synchronization":
                    AddMenuEntry(true, "Dance Normally", "Dancers instructed to \"Dance To The Music\"\nwill dance to this song.");
                    AddMenuEntry(true, "Synchronize All Dancers", "Everyone starts the selected dance");
                    break;
            }

            m_PreviousChoices = PreviousChoices;
        }

        public DanceChoicesScreen(String szTitle)
            : this(szTitle, null)
        {

        }

        void AddMenuEntry(bool bEnabled, String szText, String szHelpText, object tag)
        {
            MenuEntry me = new MenuEntry(szText);
            me.HelpText = szHelpText;
            me.Selected += meSelected;
            me.Enabled = bEnabled;
            me.Tag = tag;
            menuEntries.Add(me);
        }
        void AddMenuEntry(bool bEnabled, String szText, String szHelpText)
        {
            AddMenuEntry(bEnabled, szText, szHelpText, null);
        }
        /// <summary>
        /// An index at or beyond the entry count falls back to the first entry.
        /// </summary>
        public void SetInitialSelection(int iIndex)
        {
            if (iIndex < menuEntries.Count)
            {
                selectedEntry = iIndex;
            }
            else
            {
                selectedEntry = 0;
            }
        }
        /// <summary>
        /// Callback from the music browser; a ChoiceIndex of -1 means the player backed out, so
        /// this menu stays open for another pick.
        /// </summary>
        private void CustomMusicSelected(object sender, GenericMenuChoiceEventArgs args)
        {
            if (args.ChoiceIndex == -1)
            {
                return;
            }

            // The single -2 marks a custom-music result, and the chosen Song or SongCollection
            // travels in the user object.
            List<int> PreviousChoices = new List<int>();
            PreviousChoices.Add(-2);
            NestedMenuChoiceEventArgs NestedArgs = new NestedMenuChoiceEventArgs(args.PlayerIndex, PreviousChoices, args.UserObject);

            MenuItemsChosen(sender, NestedArgs);
            ExitScreen();
        }
        void meSelected(object sender, PlayerIndexEventArgs e)
        {
            if (m_PreviousChoices == null)
            {
                m_PreviousChoices = new List<int>();
            }
            switch (m_szTitle)
            {
                case "Start Dance":
                    // Entry 0 is the browse entry; in trial mode it leads to the purchase screen
                    // and closes this menu instead of opening the browser.
                    if (selectedEntry == 0)
                    {
                        if (TrialMode.IsTrialMode)
                        {
                            HELPER.PostBuyScreen(ScreenManager, e.PlayerIndex) ;
                            ExitScreen();
                            return;
                        }
                        PlayCustomMusicChoicesScreen ScreenFactory = new PlayCustomMusicChoicesScreen(CustomMusicSelected);
                        ScreenManager.AddScreen(ScreenFactory, e.PlayerIndex);
                        // The menu stays open while the browser is up; CustomMusicSelected closes
                        // it once a song is chosen.
                        return;
                    }
                    // Converts the menu index to an animation index: selecting entry 3 appends 2,
                    // the third animation.
                    m_PreviousChoices.Add(selectedEntry - 1);
                    {
                        NestedMenuChoiceEventArgs args = new NestedMenuChoiceEventArgs(e.PlayerIndex, m_PreviousChoices);
                        MenuItemsChosen(sender, args);
                        ExitScreen();
                    }
                    return;

                case "Synchronization":
                    // Entries map directly: 0 appends "Dance Normally" and 1 appends "Synchronize
                    // All Dancers"; with previous choices [1], picking Synchronize gives [1, 1].
                    m_PreviousChoices.Add(selectedEntry);
                    {
                        NestedMenuChoiceEventArgs args = new NestedMenuChoiceEventArgs(e.PlayerIndex, m_PreviousChoices);
                        MenuItemsChosen(sender, args);
                        ExitScreen();
                    }
                    return;
            }

        }
        public override void LoadContent()
        {

        }
        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;
            if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                // A cancel discards any previous choices and reports a fresh list holding only -1.
                List<int> PreviousSelections = new List<int>();
                PreviousSelections.Add(-1);
                NestedMenuChoiceEventArgs args = new NestedMenuChoiceEventArgs(ControllingPlayer.Value, PreviousSelections);
                MenuItemsChosen(this, args);
                ExitScreen();
                return;
            }
            base.HandleInput(input);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            if (!IsActive)
            {
                return;
            }
        }
        public override void Draw(GameTime gameTime)
        {
            // Dims the screens underneath to two thirds of the current transition alpha, so they
            // stay faintly visible behind this popup.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha*2/3);
            base.Draw(gameTime);
        }
    }
}
