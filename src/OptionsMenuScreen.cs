/*
 * Presents the game's settings as a menu drawn over another screen. Each entry's left, right and
 * select actions change a field of the shared GLOBALS.Options and then rebuild every entry's label
 * through SetMenuEntryText. The constructor creates the entries, wires their handlers and sets the
 * display order. LoadContent then loads stored options, Update refreshes the labels each frame,
 * and UnloadContent saves GLOBALS.Options and raises MenuItemChosen. Cycling settings wrap around
 * their range, numeric settings clamp at their limits, and one of the two exits first assigns back
 * the value captured in the constructor.
 */
using Microsoft.Xna.Framework;

namespace GameStateManagement
{
    /// <summary>
    /// The options screen is brought up over the top of the main menu
    /// screen, and gives the user a chance to configure the game
    /// in various hopefully useful ways.
    /// </summary>
    class OptionsMenuScreen : MenuScreen
    {
        /// <summary>
        /// Raised from UnloadContent after the options are saved, so a listener learns the screen
        /// has closed; it is invoked with null for both the sender and the arguments.
        /// </summary>
        public event System.EventHandler MenuItemChosen;
        private MenuEntry meBackground;
        private MenuEntry meCameraControlType;
        private MenuEntry meShuffleCustomMusic;
        private MenuEntry meInvertXAxis;
        private MenuEntry meInvertYAxis;
		private MenuEntry meFieldOfView;
		private MenuEntry meAutoOrbitSpeed;
		private MenuEntry meAutoOrbitDirection;
		private MenuEntry meShowControlsFreestyle;
		private MenuEntry meShowControlsDefault;
		private MenuEntry meCredits;
		private MenuEntry meResetToDefaults;
        private MenuEntry meBack;
        private MenuEntry meBackNoSave;
        /// <summary>
        /// Holds the GLOBALS.Options value read in the constructor, which meBackNoSaveSelected
        /// assigns back to GLOBALS.Options; the new OPTIONS() from the initializer is replaced
        /// before the constructor body ends.
        /// </summary>
        private OPTIONS m_OptionsUponEntry = new OPTIONS();
        public OptionsMenuScreen()
            : base(GLOBALS.szOptionsMenuName, GLOBALS.fMenuDefaultTitleScale, 
			GLOBALS.fSettingsMenuScaleReal, GLOBALS.DefaultFontJustification)
        {
            // Read before LoadContent runs GLOBALS.Options.Load, so it holds what GLOBALS.Options
            // was when the screen was constructed, not the freshly loaded values.
            m_OptionsUponEntry = GLOBALS.Options;

            // create our menu entries.
            meBackground = new MenuEntry(string.Empty);

            // Entries that show a current value start with empty text, and SetMenuEntryText fills
            // in their labels from GLOBALS.Options; the fixed-text entries below keep the label
            // given here.
            meCameraControlType = new MenuEntry(string.Empty);
            meShuffleCustomMusic = new MenuEntry(string.Empty);
            meInvertXAxis = new MenuEntry(string.Empty);
            meInvertYAxis = new MenuEntry(string.Empty);
		    meFieldOfView = new MenuEntry(string.Empty);
		    meAutoOrbitSpeed = new MenuEntry(string.Empty);
		    meAutoOrbitDirection = new MenuEntry(string.Empty);
		    meShowControlsFreestyle = new MenuEntry("Show Freestyle Controls");
		    meShowControlsDefault = new MenuEntry("Show Default Controls");
		    meCredits = new MenuEntry("Credits");
		    meResetToDefaults = new MenuEntry("Reset To Defaults");
		    meBack = new MenuEntry("Save Settings And Exit");
            meBackNoSave = new MenuEntry("Exit Without Saving");

            meBackground.HelpText = "Enables colored background for photographs";
            meCameraControlType.HelpText = "How the controller moves the camera";
            meShuffleCustomMusic.HelpText = "Choose whether custom music will play in shuffle mode or not.";
            meInvertXAxis.HelpText = "Whether the camera moves the same direction left/right as you press the thumbstick";
            meInvertYAxis.HelpText = "Whether the camera moves the same direction up/down as you press the thumbstick";
            meFieldOfView.HelpText = "Adjusts between wide-angle and telephoto camera lens";
            meAutoOrbitSpeed.HelpText = "How fast the camera moves around the dancers in auto-orbit mode";
            meAutoOrbitDirection.HelpText = "Which direction the camera moves in auto-orbit mode";
            meShowControlsFreestyle.HelpText = "Learn how to move your avatar in freestyle mode";
            meShowControlsDefault.HelpText = "Learn how to move the camera and control the animation";
            meCredits.HelpText = "See who contributed to " + GLOBALS.szGameName;
            meResetToDefaults.HelpText = "Reset settings to the defaults";
            meBack.HelpText = "Save settings and return to " + GLOBALS.szGameName;
            meBackNoSave.HelpText = "Return to " + GLOBALS.szGameName + " without saving settings";

            // Hook up menu event handlers.
            SetMenuEntryText();

            // Large and Huge steps are bound to the same handlers as Small steps, so any step size
            // moves the background setting by exactly one value; camera mode, field of view and
            // auto-orbit speed follow the same pattern.
            meBackground.SmallIncrease += mePictureModeSmallIncrease;
            meBackground.LargeIncrease += mePictureModeSmallIncrease;
            meBackground.HugeIncrease += mePictureModeSmallIncrease;
            meBackground.SmallDecrease += mePictureModeSmallDecrease;
            meBackground.LargeDecrease += mePictureModeSmallDecrease;
            meBackground.HugeDecrease += mePictureModeSmallDecrease;
            meCameraControlType.SmallIncrease += meCameraControlTypeSmallIncrease;
            meCameraControlType.LargeIncrease += meCameraControlTypeSmallIncrease;
            meCameraControlType.HugeIncrease += meCameraControlTypeSmallIncrease;
            meCameraControlType.SmallDecrease += meCameraControlTypeSmallDecrease;
            meCameraControlType.LargeDecrease += meCameraControlTypeSmallDecrease;
            meCameraControlType.HugeDecrease += meCameraControlTypeSmallDecrease;
            // Two-state settings bind Selected and every increase and decrease event to a single
            // toggle handler, so selecting the entry or pressing either direction flips the value.
            meShuffleCustomMusic.Selected += meShuffleCustomMusicSelected;
            meShuffleCustomMusic.SmallIncrease += meShuffleCustomMusicSelected;
            meShuffleCustomMusic.LargeIncrease += meShuffleCustomMusicSelected;
            meShuffleCustomMusic.HugeIncrease += meShuffleCustomMusicSelected;
            meShuffleCustomMusic.SmallDecrease += meShuffleCustomMusicSelected;
            meShuffleCustomMusic.LargeDecrease += meShuffleCustomMusicSelected;
            meShuffleCustomMusic.HugeDecrease += meShuffleCustomMusicSelected;
            meInvertXAxis.Selected += meInvertXAxisSelected;
            meInvertXAxis.SmallIncrease += meInvertXAxisSelected;
            meInvertXAxis.LargeIncrease += meInvertXAxisSelected;
            meInvertXAxis.HugeIncrease += meInvertXAxisSelected;
            meInvertXAxis.SmallDecrease += meInvertXAxisSelected;
            meInvertXAxis.LargeDecrease += meInvertXAxisSelected;
            meInvertXAxis.HugeDecrease += meInvertXAxisSelected;
            meInvertYAxis.Selected += meInvertYAxisSelected;
            meInvertYAxis.SmallIncrease += meInvertYAxisSelected;
            meInvertYAxis.LargeIncrease += meInvertYAxisSelected;
            meInvertYAxis.HugeIncrease += meInvertYAxisSelected;
            meInvertYAxis.SmallDecrease += meInvertYAxisSelected;
            meInvertYAxis.LargeDecrease += meInvertYAxisSelected;
            meInvertYAxis.HugeDecrease += meInvertYAxisSelected;
            meFieldOfView.SmallIncrease += meFieldOfViewSmallIncrease;
            meFieldOfView.LargeIncrease += meFieldOfViewSmallIncrease;
            meFieldOfView.HugeIncrease += meFieldOfViewSmallIncrease;
            meFieldOfView.SmallDecrease += meFieldOfViewSmallDecrease;
            meFieldOfView.LargeDecrease += meFieldOfViewSmallDecrease;
            meFieldOfView.HugeDecrease += meFieldOfViewSmallDecrease;
            meAutoOrbitSpeed.SmallIncrease += meAutoOrbitSpeedSmallIncrease;
            meAutoOrbitSpeed.LargeIncrease += meAutoOrbitSpeedSmallIncrease;
            meAutoOrbitSpeed.HugeIncrease += meAutoOrbitSpeedSmallIncrease;
            meAutoOrbitSpeed.SmallDecrease += meAutoOrbitSpeedSmallDecrease;
            meAutoOrbitSpeed.LargeDecrease += meAutoOrbitSpeedSmallDecrease;
            meAutoOrbitSpeed.HugeDecrease += meAutoOrbitSpeedSmallDecrease;
            meAutoOrbitDirection.Selected += meAutoOrbitDirectionSelected;
            meAutoOrbitDirection.SmallIncrease += meAutoOrbitDirectionSelected;
            meAutoOrbitDirection.LargeIncrease += meAutoOrbitDirectionSelected;
            meAutoOrbitDirection.HugeIncrease += meAutoOrbitDirectionSelected;
            meAutoOrbitDirection.SmallDecrease += meAutoOrbitDirectionSelected;
            meAutoOrbitDirection.LargeDecrease += meAutoOrbitDirectionSelected;
            meAutoOrbitDirection.HugeDecrease += meAutoOrbitDirectionSelected;
            // Action entries respond only to Selected, so left and right presses do nothing on
            // them.
            meCredits.Selected += meCreditsSelected;
            meShowControlsFreestyle.Selected += meShowControlsFreestyleSelected;
            meShowControlsDefault.Selected += meShowControlsDefaultSelected;
            meResetToDefaults.Selected += meResetToDefaultsSelected;
            meBack.Selected += meBackSelected;
            meBackNoSave.Selected += meBackNoSaveSelected;

            // Add entries to the menu.
            MenuEntries.Add(meCameraControlType);
			// The order of these Add calls, not the order of construction, sets the order in which
			// the entries appear, starting with camera mode above.
			MenuEntries.Add(meAutoOrbitSpeed);
			MenuEntries.Add(meAutoOrbitDirection);
            MenuEntries.Add(meInvertXAxis);
            MenuEntries.Add(meInvertYAxis);
            MenuEntries.Add(meFieldOfView);
            MenuEntries.Add(meShuffleCustomMusic);
            MenuEntries.Add(meBackground);
			MenuEntries.Add(meShowControlsFreestyle);
			MenuEntries.Add(meShowControlsDefault);
			MenuEntries.Add(meCredits);
			MenuEntries.Add(meResetToDefaults);
            MenuEntries.Add(meBack);
            MenuEntries.Add(meBackNoSave);
        }
        /// <summary>
        /// Looks up the gamer tag of the player controlling this screen by passing that player's
        /// index as an int to HELPER.GetGamerTag.
        /// </summary>
        public string GetGamerTag()
        {
            return HELPER.GetGamerTag((int)ControllingPlayer.Value);
        }
        /// <summary>
        /// Rebuilds the label of every value-showing entry from the current GLOBALS.Options. Every
        /// handler that changes an option calls it afterward, and Update calls it each frame, so
        /// labels also follow changes such as Load or a reset.
        /// </summary>
        private void SetMenuEntryText()
        {
            // The Default picture mode is shown under GLOBALS.szRealNameForDefault instead of its
            // enum name, while other modes show their enum names.
            string szPictureMode = GLOBALS.Options.PictureMode.ToString();
            if (szPictureMode == GLOBALS.PictureMode.Default.ToString())
            {
                szPictureMode = GLOBALS.szRealNameForDefault;
            }
            meBackground.Text = "Background: < " + szPictureMode + " >";
            // The camera control type's enum value indexes szCameraControlTypes, so that array
            // needs an entry for each value from 0 up to MAX - 1.
            meCameraControlType.Text = "Camera Mode: < " + GLOBALS.szCameraControlTypes[(int)GLOBALS.Options.cct] + " >";
            meShuffleCustomMusic.Text = "Shuffle Custom Music: < " + ((GLOBALS.Options.bShuffleCustomMusic) ? "Yes" : "No") + " >";
            meInvertXAxis.Text = "Invert X Axis: < " + ((GLOBALS.Options.bInvertXAxis) ? "Yes" : "No") + " >";
            meInvertYAxis.Text = "Invert Y Axis: < " + ((GLOBALS.Options.bInvertYAxis) ? "Yes" : "No") + " >";
            meFieldOfView.Text = "Camera's Field of View: < " + GLOBALS.Options.iFieldOfView + " degrees >";
            meAutoOrbitSpeed.Text = "Auto-Orbit Speed:  < " + GLOBALS.Options.iAutoOrbitSpeed.ToString() + " >";
            meAutoOrbitDirection.Text = "Auto-Orbit Direction: < " + GLOBALS.Options.autoOrbitDirection.ToString() + " >";
        }
        private void mePictureModeSelected(object sender, PlayerIndexEventArgs e)
        {
            SharedSounds.PlayCue("MenuSelect");
            SetMenuEntryText();
        }
        /// <summary>
        /// Steps the background picture mode forward through a cycle of enum values 0 to 8. For
        /// example, mode 8 becomes 9, which is reset to 0.
        /// </summary>
        private void mePictureModeSmallIncrease(object sender, PlayerIndexEventArgs e)
        {
            SharedSounds.PlayCue("MenuSelect");
            int iPictureMode = (int)GLOBALS.Options.PictureMode;
            ++iPictureMode;
            if (iPictureMode >= 9)
            {
                iPictureMode = 0;
            }
            GLOBALS.Options.PictureMode = (GLOBALS.PictureMode)iPictureMode;
            SetMenuEntryText();
        }
        /// <summary>
        /// Steps backward through the same 0 to 8 cycle; mode 0 becomes -1, which wraps to 8.
        /// </summary>
        private void mePictureModeSmallDecrease(object sender, PlayerIndexEventArgs e)
        {
            SharedSounds.PlayCue("MenuSelect");
            int iPictureMode = (int)GLOBALS.Options.PictureMode;
            --iPictureMode;
            if (iPictureMode < 0)
            {
                iPictureMode = 8;
            }
            GLOBALS.Options.PictureMode = (GLOBALS.PictureMode)iPictureMode;
            SetMenuEntryText();
        }
        /// <summary>
        /// Advances the camera control type and wraps at the MAX sentinel, so MAX itself is never
        /// stored. If MAX were 3, type 2 would become 3 and wrap to 0.
        /// </summary>
        private void meCameraControlTypeSmallIncrease(object sender, PlayerIndexEventArgs e)
        {
            SharedSounds.PlayCue("MenuSelect");
            int iCameraControlType = (int)GLOBALS.Options.cct;
            ++iCameraControlType;
            if (iCameraControlType == (int)CameraControlType.MAX)
            {
                iCameraControlType = 0;
            }
            GLOBALS.Options.cct = (CameraControlType)iCameraControlType;
            SetMenuEntryText();
        }
        /// <summary>
        /// Moves the camera control type back, wrapping from below 0 to the last real value, MAX -
        /// 1.
        /// </summary>
        private void meCameraControlTypeSmallDecrease(object sender, PlayerIndexEventArgs e)
        {
            SharedSounds.PlayCue("MenuSelect");
            int iCameraControlType = (int)GLOBALS.Options.cct;
            --iCameraControlType;
            if (iCameraControlType < 0)
            {
                iCameraControlType = (int)CameraControlType.MAX - 1;
            }
            GLOBALS.Options.cct = (CameraControlType)iCameraControlType;
            SetMenuEntryText();
        }
        /// <summary>
        /// Flips the shuffle flag whichever event triggered it.
        /// </summary>
        private void meShuffleCustomMusicSelected(object sender, PlayerIndexEventArgs e)
        {
            SharedSounds.PlayCue("MenuSelect");
            GLOBALS.Options.bShuffleCustomMusic = !GLOBALS.Options.bShuffleCustomMusic;
            SetMenuEntryText();
        }
        private void meInvertXAxisSelected(object sender, PlayerIndexEventArgs e)
        {
            SharedSounds.PlayCue("MenuSelect");
            GLOBALS.Options.bInvertXAxis = !GLOBALS.Options.bInvertXAxis;
            SetMenuEntryText();
        }
        private void meInvertYAxisSelected(object sender, PlayerIndexEventArgs e)
        {
            SharedSounds.PlayCue("MenuSelect");
            GLOBALS.Options.bInvertYAxis = !GLOBALS.Options.bInvertYAxis;
            SetMenuEntryText();
        }
        /// <summary>
        /// Widens the field of view by 5 degrees per press, clamping to GLOBALS.iFieldOfViewMax
        /// instead of wrapping. If the maximum were 90 and the value 88, the sum 93 would be stored
        /// as 90.
        /// </summary>
        private void meFieldOfViewSmallIncrease(object sender, PlayerIndexEventArgs e)
        {
            SharedSounds.PlayCue("MenuSelect");
            int iFieldOfView = GLOBALS.Options.iFieldOfView;
            iFieldOfView += 5;
            if (iFieldOfView > GLOBALS.iFieldOfViewMax)
            {
                iFieldOfView = GLOBALS.iFieldOfViewMax;
            }
            GLOBALS.Options.iFieldOfView = iFieldOfView;
            SetMenuEntryText();
        }
        /// <summary>
        /// Narrows the field of view by 5 degrees per press, clamped at GLOBALS.iFieldOfViewMin.
        /// </summary>
        private void meFieldOfViewSmallDecrease(object sender, PlayerIndexEventArgs e)
        {
            SharedSounds.PlayCue("MenuSelect");
            int iFieldOfView = GLOBALS.Options.iFieldOfView;
            iFieldOfView -= 5;
            if (iFieldOfView < GLOBALS.iFieldOfViewMin)
            {
                iFieldOfView = GLOBALS.iFieldOfViewMin;
            }
            GLOBALS.Options.iFieldOfView = iFieldOfView;
            SetMenuEntryText();
        }
        /// <summary>
        /// Raises the auto-orbit speed by one, clamped to 10, so through these two handlers the
        /// speed stays within 1 to 10.
        /// </summary>
        private void meAutoOrbitSpeedSmallIncrease(object sender, PlayerIndexEventArgs e)
        {
            SharedSounds.PlayCue("MenuSelect");
            int iAutoOrbitSpeed = GLOBALS.Options.iAutoOrbitSpeed;
            ++iAutoOrbitSpeed;
            if (iAutoOrbitSpeed > 10)
            {
                iAutoOrbitSpeed = 10;
            }
            GLOBALS.Options.iAutoOrbitSpeed = iAutoOrbitSpeed;
            SetMenuEntryText();
        }
        /// <summary>
        /// Lowers the auto-orbit speed by one, clamped at 1, so a speed of 1 stays 1.
        /// </summary>
        private void meAutoOrbitSpeedSmallDecrease(object sender, PlayerIndexEventArgs e)
        {
            SharedSounds.PlayCue("MenuSelect");
            int iAutoOrbitSpeed = GLOBALS.Options.iAutoOrbitSpeed;
            --iAutoOrbitSpeed;
            if (iAutoOrbitSpeed < 1)
            {
                iAutoOrbitSpeed = 1;
            }
            GLOBALS.Options.iAutoOrbitSpeed = iAutoOrbitSpeed;
            SetMenuEntryText();
        }
        /// <summary>
        /// Any value other than Left becomes Left, so the direction alternates between Left and
        /// Right.
        /// </summary>
        private void meAutoOrbitDirectionSelected(object sender, PlayerIndexEventArgs e)
        {
            SharedSounds.PlayCue("MenuSelect");
            if (GLOBALS.Options.autoOrbitDirection == AutoOrbitDirection.Left)
            {
                GLOBALS.Options.autoOrbitDirection = AutoOrbitDirection.Right;
            }
            else
            {
                GLOBALS.Options.autoOrbitDirection = AutoOrbitDirection.Left;
            }
            SetMenuEntryText();
        }
        /// <summary>
        /// Opens the controls screen with the freestyle help data, passing null to AddScreen for
        /// the controlling player.
        /// </summary>
        private void meShowControlsFreestyleSelected(object sender, PlayerIndexEventArgs e)
        {
            SharedSounds.PlayCue("MenuSelect");
            ScreenManager.AddScreen(new ShowControlsScreen(SharedGraphics.m_HelpScreenFreestyle) , null);
        }
        /// <summary>
        /// Same as the freestyle entry but with the default help data.
        /// </summary>
        private void meShowControlsDefaultSelected(object sender, PlayerIndexEventArgs e)
        {
            SharedSounds.PlayCue("MenuSelect");
            ScreenManager.AddScreen(new ShowControlsScreen(SharedGraphics.m_HelpScreenDefault) , null);
        }
        private void meCalledWhenCreditsScreenExits(object sender, System.EventArgs e)
        {
        }
        /// <summary>
        /// Subscribes to the credits screen's MenuItemChosen before adding it, so that event
        /// already has a listener when the credits screen raises it.
        /// </summary>
        private void meCreditsSelected(object sender, PlayerIndexEventArgs e)
        {
            SharedSounds.PlayCue("MenuSelect");
            CreditsScreen cs = new CreditsScreen();
            cs.MenuItemChosen += meCalledWhenCreditsScreenExits;
            ScreenManager.AddScreen(cs , null);
        }
        /// <summary>
        /// Resets GLOBALS.Options to its defaults in place; the values are only written by the Save
        /// in UnloadContent.
        /// </summary>
        private void meResetToDefaultsSelected(object sender, PlayerIndexEventArgs e)
        {
            SharedSounds.PlayCue("MenuSelect");
            GLOBALS.Options.SetDefaults();
            SetMenuEntryText();
        }
        /// <summary>
        /// Leaves the edited values in GLOBALS.Options; saving happens in UnloadContent when the
        /// screen's content is unloaded.
        /// </summary>
        private void meBackSelected(object sender, PlayerIndexEventArgs e)
        {
            ExitScreen();
        }
        /// <summary>
        /// Assigns the value captured in the constructor back to GLOBALS.Options before exiting.
        /// UnloadContent still calls Save, so whatever GLOBALS.Options holds at that point is what
        /// gets saved.
        /// </summary>
        private void meBackNoSaveSelected(object sender, PlayerIndexEventArgs e)
        {
            GLOBALS.Options = m_OptionsUponEntry;
            ExitScreen();
        }
        public override void LoadContent()
        {
            // Tell the main game to stop ignoring the elapsed time between the last few frames it drew
            // and now, because it's been spending a while handling some user input.
            ScreenManager.Game.ResetElapsedTime();

            // Loads stored options into GLOBALS.Options when the screen's content loads, which is
            // after the constructor has filled m_OptionsUponEntry.
            GLOBALS.Options.Load();
        }
        public override void UnloadContent()
        {
            // Saves GLOBALS.Options on every unload, whichever exit entry was used, and only then
            // raises MenuItemChosen.
            GLOBALS.Options.Save();
            MenuItemChosen(null, null);
        }
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            // Labels are rebuilt after the base update each frame, keeping them in step with
            // GLOBALS.Options even when it changes outside this screen's handlers.
            SetMenuEntryText();
        }
    }
}
