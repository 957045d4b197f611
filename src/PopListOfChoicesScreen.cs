/*
 * Pop-up menu that lets a player pick one entry from a list, where each entry can carry a tag
 * object. Selecting an entry raises MenuItemChosen with the selected index and its tag, and
 * cancelling raises it with index -1. In both cases the screen then exits. A handler must be
 * subscribed before input arrives, because the event is raised without a null check.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
namespace GameStateManagement
{
	internal class PopListOfChoicesScreen : MenuScreen
	{
		public event EventHandler<GenericMenuChoiceEventArgs> MenuItemChosen;
		public PopListOfChoicesScreen(string szTitle) : base(szTitle, GLOBALS.fMenuDefaultTitleScale, GLOBALS.fPopupChoicesMenuScaleReal, GLOBALS.DefaultFontJustification)
		{
			base.IsPopup = true;
			base.TransitionOnTime = TimeSpan.FromSeconds(0.2);
			base.TransitionOffTime = TimeSpan.FromSeconds(0.2);
		}
		public void AddMenuEntry(string szText, string szHelpText, object tag)
		{
			MenuEntry menuEntry = new MenuEntry(szText);
			menuEntry.HelpText = szHelpText;
			menuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(this.meSelected);
			menuEntry.Tag = tag;
			base.MenuEntries.Add(menuEntry);
		}
		public void AddMenuEntry(string szText, string szHelpText)
		{
			this.AddMenuEntry(szText, szHelpText, null);
		}
		public void SetInitialSelection(int iIndex)
		{
			// An index at or beyond the entry count falls back to the first entry, and a negative
			// index is stored as given.
			if (iIndex < base.MenuEntries.Count)
			{
				base.selectedEntry = iIndex;
				return;
			}
			base.selectedEntry = 0;
		}
		private void meSelected(object sender, PlayerIndexEventArgs e)
		{
			// The index and tag come from the screen's current selection, not from the sender.
			GenericMenuChoiceEventArgs choiceArgs = new GenericMenuChoiceEventArgs(e.PlayerIndex, base.selectedEntry, base.MenuEntries[base.selectedEntry].Tag);
			this.MenuItemChosen(sender, choiceArgs);
			base.ExitScreen();
		}
		public override void LoadContent()
		{
		}
		public override void HandleInput(InputState input)
		{
			PlayerIndex playerIndex;
			if (input.IsMenuCancel(base.ControllingPlayer, out playerIndex))
			{
				GenericMenuChoiceEventArgs e = new GenericMenuChoiceEventArgs(base.ControllingPlayer, -1);
				this.MenuItemChosen(this, e);
				base.ExitScreen();
				return;
			}
			base.HandleInput(input);
		}
		public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
		{
			base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
		}
		public override void Draw(GameTime gameTime)
		{
			// Darkens whatever lies beneath to two thirds of the transition alpha before the menu
			// is drawn on top.
			base.ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);
			base.Draw(gameTime);
		}
	}
}
