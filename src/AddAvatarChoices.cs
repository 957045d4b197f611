/*
 * Builds one level of a chain of popup menus and picks the level from how many earlier choices it
 * is given. Picking an entry copies those choices and appends the entry's tag. It then raises
 * MenuItemsChosen, opens AddAvatarPickAvatar, or opens the next AddAvatarChoices level with the
 * longer list. Each new screen gets the same event delegate, iMax and avatar description, and the
 * current screen exits. So only the deepest level stays on screen, and the first screen's
 * subscriber hears the final result. Cancelling at any level ends the chain.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace GameStateManagement
{
    /// <summary>
    /// The "Avatars" menus, one level a screen: first random avatars, one specific avatar (picked in
    /// AddAvatarPickAvatar) or remove all; then the dance (0 the dance floor's, 1 random, 2 on the named
    /// dances); then how many, up to the room left. MenuItemsChosen gets the choices, the count itself
    /// last, with the chosen avatar description (or null) as UserObject; removing all sends a string,
    /// and cancelling sends -1.
    /// </summary>
    class AddAvatarChoices : MenuScreen
    {
        /// <summary>
        /// Each nested screen gets this delegate added to its own event, so subscribers stay
        /// attached from level to level.
        /// </summary>
        public event EventHandler<NestedMenuChoiceEventArgs> MenuItemsChosen;

        /// <summary>
        /// These are the tags of the first level only. Deeper levels reuse 0, 1 and 2 as dance and
        /// count tags, so meSelected checks the level before reading them.
        /// </summary>
        const int iChoiceRandom = 0;
        const int iChoiceSpecific = 1;
        const int iChoiceRemoveAll = 2;

        /// <summary>
        /// Earlier choices, in order. This list is never changed here, because each selection works
        /// on a copy.
        /// </summary>
        List<int> m_PreviousChoices;
        AvatarDescription m_AvatarDescription;
        /// <summary>
        /// Upper bound of the count menu. A value of 0 leaves out both add entries and makes the
        /// count level empty.
        /// </summary>
        int m_iMax;

        public AddAvatarChoices( string szTitle, int iMax )
            : this( szTitle, new List<int>(), null, iMax )
        {
        }

        public AddAvatarChoices( string szTitle, List<int> PreviousChoices, AvatarDescription avatarDescription, int iMax )
            : base( szTitle, GLOBALS.fMenuDefaultTitleScale, GLOBALS.fAddAvatarMenuScaleReal, GLOBALS.DefaultFontJustification )
        {
            IsPopup = true;
            TransitionOnTime = TimeSpan.FromSeconds( 0.2 );
            TransitionOffTime = TimeSpan.FromSeconds( 0.2 );

            m_PreviousChoices = PreviousChoices;
            m_AvatarDescription = avatarDescription;
            m_iMax = iMax;

            // Zero earlier choices is the first level and one is the dance level. Two or more all
            // fall to the count level.
            switch ( m_PreviousChoices.Count )
            {
            case 0:
                // With no room left, only Remove All appears. It sits at index 0 but is still
                // tagged 2.
                if ( m_iMax > 0 )
                {
                    AddMenuEntry( "Add Random Avatars", "Fill the dance floor with new faces", iChoiceRandom );
                    AddMenuEntry( "Add A Specific Avatar", "Browse avatars and pick the one you like", iChoiceSpecific );
                }
                AddMenuEntry( "Remove All Avatars", "Clear the dance floor", iChoiceRemoveAll );
                break;

            case 1:
                AddMenuEntry( "Dance Floor's Dance", "Dance the dance that is playing", 0 );
                AddMenuEntry( "Random Dances", "Each avatar picks a dance", 1 );
                // After the two fixed choices, animation i gets tag i + 2. For example, the first
                // animation is tag 2 and the third is tag 4.
                for ( int i = 0; i < GLOBALS.SharedFullAnimations.m_AnimationData.Count; i++ )
                {
                    FullAnimation fa = GLOBALS.SharedFullAnimations.m_AnimationData[i];
                    AddMenuEntry( fa.szMenuName, fa.szMenuHelpText, i + 2 );
                }
                break;

            default:
                // Tags equal the count. With iMax 3 the entries read 1, 2 and 3, tagged the same.
                for ( int iCount = 1; iCount <= m_iMax; iCount++ )
                {
                    AddMenuEntry( iCount.ToString(), "How many avatars to add", iCount );
                }
                break;
            }
        }

        void AddMenuEntry( string szText, string szHelpText, int iChoice )
        {
            MenuEntry me = new MenuEntry( szText );
            me.HelpText = szHelpText;
            me.Tag = iChoice;
            me.Selected += meSelected;
            menuEntries.Add( me );
        }

        public void SetInitialSelection( int iIndex )
        {
            // An index past the end falls back to the first entry.
            selectedEntry = ( iIndex < menuEntries.Count ) ? iIndex : 0;
        }

        void meSelected( object sender, PlayerIndexEventArgs e )
        {
            // The handler reads the highlighted entry rather than the sender, which lets one
            // handler serve every entry.
            int iChoice = (int)menuEntries[selectedEntry].Tag;
            // This is a copy, so the list shared with earlier screens stays as it was.
            List<int> Choices = new List<int>( m_PreviousChoices );
            Choices.Add( iChoice );

            // The level test matters because at the dance level tag 2 is the first animation, not
            // Remove All.
            if ( m_PreviousChoices.Count == 0 && iChoice == iChoiceRemoveAll )
            {
                MenuItemsChosen( this, new NestedMenuChoiceEventArgs( e.PlayerIndex, Choices, "Remove All Avatars" ) );
            }
            else if ( m_PreviousChoices.Count == 0 && iChoice == iChoiceSpecific )
            {
                AddAvatarPickAvatar screen = new AddAvatarPickAvatar( "Pick An Avatar", Choices, m_iMax );
                screen.MenuItemsChosen += MenuItemsChosen;
                ScreenManager.AddScreen( screen, ControllingPlayer );
            }
            else if ( m_PreviousChoices.Count < 2 )
            {
                // Leaving the first level titles the next screen for the dance, and leaving the
                // dance level titles it for the count.
                AddAvatarChoices screen = new AddAvatarChoices( ( m_PreviousChoices.Count == 0 ) ? "Choose Avatar Dance" : "How Many?", Choices, m_AvatarDescription, m_iMax );
                screen.MenuItemsChosen += MenuItemsChosen;
                ScreenManager.AddScreen( screen, ControllingPlayer );
            }
            else
            {
                // This is the count level. For example, Random, then Random Dances, then 3 reports
                // [0, 1, 3].
                MenuItemsChosen( this, new NestedMenuChoiceEventArgs( e.PlayerIndex, Choices, m_AvatarDescription ) );
            }

            // Every branch ends here, so a menu that opened a nested screen leaves it behind on
            // its own.
            ExitScreen();
        }

        public override void HandleInput( InputState input )
        {
            PlayerIndex playerIndex;
            if ( input.IsMenuCancel( ControllingPlayer, out playerIndex ) )
            {
                // A cancel at any level reports only [-1], with no earlier choices and no user
                // object.
                List<int> Cancelled = new List<int>();
                Cancelled.Add( -1 );
                MenuItemsChosen( this, new NestedMenuChoiceEventArgs( playerIndex, Cancelled ) );
                ExitScreen();
                // Returning here keeps the base menu from also handling the same press.
                return;
            }
            base.HandleInput( input );
        }

        public override void Draw( GameTime gameTime )
        {
            // Darkens what lies behind the popup by two thirds of the transition alpha, using
            // integer division.
            ScreenManager.FadeBackBufferToBlack( TransitionAlpha * 2 / 3 );
            base.Draw( gameTime );
        }
    }
}
