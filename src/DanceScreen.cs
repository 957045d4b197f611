/*
 * Runs the main dance screen: a menu over a dance floor whose avatars idle, dance, pause or
 * freestyle depending on whether sound-bank cue music or media-player music is playing. The
 * constructor builds the menu, LoadContent loads the shared animations, sounds and options, and
 * the first Update runs DeferredInit to build the scene manager, add avatars and start the first
 * cue. After that, each Update checks media-player control and, for custom music, loudness, and
 * feeds the results to SetDanceState. SetDanceState owns the moves between idle, dancing and
 * paused, and pauses or resumes the audio. Menu handlers and controller input change speed, frame
 * stepping, avatars, floor, lighting and camera through that same state.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace GameStateManagement
{
    class DanceScreen : MenuScreen
    {
        /// <summary>
        /// Startup phases. m_InitializationState is never given an initial value, so it starts at
        /// the first member, WaitingForDeferredInit, and the first Update therefore calls
        /// DeferredInit. Input callbacks and Draw check for Active before they touch the scene.
        /// </summary>
        enum InitializationState
        {
            WaitingForDeferredInit,
            WaitingForInitialScreen,
            Active
        }
        /// <summary>
        /// All three sentinels share the value -1. NONE is the one used for "no canned music
        /// playing", for a cancelled menu choice, and as the avatar index passed to the scene
        /// manager calls.
        /// </summary>
        const int RANDOM = -1;
        const int ALL = -1;
        const int NONE = -1;
        
        /// <summary>
        /// Index into GLOBALS.iDanceSpeedsCannedMusic, not a percentage. It is kept between 0 and
        /// the last index by the increase and decrease handlers.
        /// </summary>
        int m_iDanceSpeedMenuIndex = GLOBALS.iDefaultDanceSpeedCannedIndex;
        DanceState m_DanceState = DanceState.WaitingForPlay;
        /// <summary>
        /// Index into GLOBALS.SharedFullAnimations.m_AnimationData of the animation whose cue is
        /// playing, or NONE while custom music is active. Random Boogie avoids choosing it again,
        /// and new avatars on "dance floor" mode copy it.
        /// </summary>
        int m_iCurrentlyPlayingCannedMusic = NONE;
        /// <summary>
        /// Value of MediaPlayer.GameHasControl seen on the previous check. HandleGameBeingInControl
        /// compares it with the current value to detect the moment control is gained or lost.
        /// </summary>
        bool m_bGameHasControl = true;  
        /// <summary>
        /// Custom-music animation speed as a percentage, where 100 means normal speed. It is scaled
        /// by 0.01 before it reaches the scene manager.
        /// </summary>
        int m_iCustomMusicDanceSpeed = 100;
        MenuEntry meFreeStyle;
        MenuEntry meBoogie;
        MenuEntry meChooseDanceMusic;
        MenuEntry meAddAvatar;
        MenuEntry meDanceFloor;
        MenuEntry meDanceSpeed;
        MenuEntry meDanceSpeedCustomMusic;
        MenuEntry meMixItUp;
        MenuEntry meSynchronizeDancers;
        MenuEntry meLighting;
        MenuEntry meSettings;
        MenuEntry meBuyScreen;
        MenuEntry meExit;
        SceneManagerDance m_SceneManagerDance;
        bool m_bWasActiveLastUpdate = true;
        Cue m_MusicCue = null;
        bool m_bIsCustomMusic = false;
        bool m_bAlreadyPoppedCustomMusicDialog = false;
        bool m_bAlreadyPoppedNoVolumeDataDialog = false;
        MediaState m_PreviousMediaState;
        int m_iDanceFloor = 0;
        bool m_bMixItUp = false;
        CameraControlType m_LastNonAutoOrbitCCT;
        InitializationState m_InitializationState;
        /// <summary>
        /// Flips after every Random Boogie press, so presses alternate between randomised and
        /// synchronised dancing, starting with randomised.
        /// </summary>
        bool m_bBoogieMixItUp = true;
        bool m_bFreeStyle = false;
        InfoOverlayManager m_InfoOverlayManager;
        /// <summary>
        /// Stays false until Start or A is first pressed. Until then the menu is not drawn, help
        /// glyphs are skipped, and the blinking prompt is shown.
        /// </summary>
        bool m_bInitialButtonPressed = false;
        int m_iFrameCounter = 0;

        /// <summary>
        /// The title is empty and the menu is built before any scene manager exists.
        /// UpdateDynamicMenuText therefore null-checks m_SceneManagerDance on the canned-music path
        /// it takes here.
        /// </summary>
        public DanceScreen(float fMainMenuScale)
            : base("", GLOBALS.fMainDanceMenuTitleScale, fMainMenuScale, GLOBALS.DefaultFontJustification)
        {
            TransitionOnTime = TimeSpan.FromSeconds(1.0);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            m_MusicCue = null;
            InitMenu();
            // These handlers let the screen react when the media player changes song or state
            // outside this screen's own calls, for example through the system guide.
            MediaPlayer.ActiveSongChanged += ActiveSongChanged;
            MediaPlayer.MediaStateChanged += MediaStateChanged;
            MediaPlayer.Volume = GLOBALS.fMediaPlayerVolume;
            AutoFadeOut = true;
        }

        /// <summary>
        /// Starts the first music. Without media-player control it switches to custom-music mode,
        /// outside trial mode only, and does not start a cue. With control it plays animation 0's
        /// cue with mixed-up dancing. The sender and args are not read, so DeferredInit calls it
        /// with nulls.
        /// </summary>
        void PlayMusicOnStartupYes(object sender, PlayerIndexEventArgs e)
        {

            if (!MediaPlayer.GameHasControl)
            {
                if (!TrialMode.IsTrialMode)
                {
                    // Clearing this before switching modes means the next HandleGameBeingInControl
                    // will not see a fresh loss of control and will not show the guide-music
                    // dialog again.
                    m_bGameHasControl = false;
                    SwitchCustomMusicOnOff(true);
                }
            }
            else
            {
                int iAnimIndex = 0;
                // Playing the cue before AskEveryoneToDance matters. That call ends in
                // SetDanceState(Dancing), which starts the dance animations while the cue is
                // already sounding.
                PlayMusic(GLOBALS.SharedFullAnimations.m_AnimationData[iAnimIndex].szCueName);
                SetMixItUp(true);
                AskEveryoneToDance(iAnimIndex, true, m_bMixItUp);
                m_iCurrentlyPlayingCannedMusic = iAnimIndex;
            }


            m_InitializationState = InitializationState.Active;
        }
        void PlayMusicOnStartupNo(object sender, PlayerIndexEventArgs e)
        {

            m_InitializationState = InitializationState.Active;
        }
        /// <summary>
        /// Runs once, on the first Update, because it needs GLOBALS.Options and
        /// GLOBALS.SharedFullAnimations, which LoadContent creates. It builds the scene from the
        /// saved floor index, applies the saved camera type and lighting, resets the pitch, syncs
        /// trial-mode menu state, adds the starting avatars and starts the first music, then marks
        /// the screen Active.
        /// </summary>
        void DeferredInit()
        {
            m_iDanceFloor = GLOBALS.Options.iDanceFloor;
            m_SceneManagerDance = new SceneManagerDance(GLOBALS.szDanceFloorScenePath + GLOBALS.szDanceFloors[m_iDanceFloor]);
            m_SceneManagerDance.SetInputMode(InputMode.Camera);
            m_SceneManagerDance.SetCameraControlType(GLOBALS.Options.cct);
            m_SceneManagerDance.UpdateLighting();
            SharedSounds.SetGlobalVariable("Pitch", 1.0f);
            // Called before avatars and music exist, so a trial-to-full change that is already
            // pending removes the buy entry before the first menu draw.
            HandleTrialModeChanged();
            AddRandomAvatars();
            CheckForNewLightingOptions();
            PlayMusicOnStartupYes(null, null);
            m_InitializationState = InitializationState.Active;
            m_MenuVisibilityState.SetState(MenuVisibilityState.Visible);
            m_InfoOverlayManager = new InfoOverlayManager();

        }
        /// <summary>
        /// Builds the fixed list of menu entries. The custom-music speed entry is created but never
        /// added. SwitchCustomMusicOnOff later swaps it into the canned speed entry's slot, so both
        /// speed entries share one position in the list. The purchase entry is added only if trial
        /// mode is on at construction.
        /// </summary>
        void InitMenu()
        {
            TrialMode.GameHasBeenInitialialilzed = true;

            meFreeStyle = new MenuEntry("Freestyle With Player Avatars");
            meFreeStyle.Selected += meFreeStyleSelected;
            meFreeStyle.HelpText = "Use your own avatar to lead a throng of backup dancers!";
            MenuEntries.Add(meFreeStyle);

            meChooseDanceMusic = new MenuEntry("Music And Dances");
            meChooseDanceMusic.Selected += meStartDanceMusicSelected;
            meChooseDanceMusic.HelpText = "Get your groove on!";
            MenuEntries.Add(meChooseDanceMusic);

            meBoogie = new MenuEntry("Random Boogie");
            meBoogie.Selected += meBoogieSelected;
            meBoogie.HelpText = "Dance party with random avatars and music!";
            MenuEntries.Add(meBoogie);

            meAddAvatar = new MenuEntry("Avatars");
            meAddAvatar.Selected += meAddAvatarSelected;
            meAddAvatar.HelpText = "Place up to " + GLOBALS.iMaxAvatarsOnScreen + " total avatars in the scene!";
            MenuEntries.Add(meAddAvatar);


            meLighting = new MenuEntry(GLOBALS.szLightingMenuName);
            meLighting.HelpText = "Set lighting options";
            meLighting.Selected += meLightingSelected;
            MenuEntries.Add(meLighting);

            meDanceFloor = new MenuEntry(String.Empty);
            meDanceFloor.HelpText = "Choose the background scene";
            meDanceFloor.Text = "Dance Floor";
            meDanceFloor.Selected += meDanceFloorSelected;
            MenuEntries.Add(meDanceFloor);

            meMixItUp = new MenuEntry("Mix It Up");
            meMixItUp.Selected += meMixItUpSelected;
            meMixItUp.HelpText = "Randomize avatars' locations and dance moves";
            MenuEntries.Add(meMixItUp);

            meSynchronizeDancers = new MenuEntry("Synchronize");
            meSynchronizeDancers.Selected += meSynchronizeDancersSelected;
            meSynchronizeDancers.HelpText = "Synchronize all avatars' dance moves.";
            MenuEntries.Add(meSynchronizeDancers);

            meDanceSpeed = new MenuEntry("Uninitialized");
            meDanceSpeed.Selected += meDanceSpeedSelected;
            meDanceSpeed.SmallIncrease += meDanceSpeedSmallIncrease;
            meDanceSpeed.SmallDecrease += meDanceSpeedSmallDecrease;
            meDanceSpeed.HelpText = "Slow down or speed up the animation";
            MenuEntries.Add(meDanceSpeed);

            meDanceSpeedCustomMusic = new MenuEntry("Uninitialized");
            meDanceSpeedCustomMusic.Selected += meDanceSpeedDebugSelected;
            meDanceSpeedCustomMusic.SmallIncrease += meDanceSpeedDebugSmallIncrease;
            meDanceSpeedCustomMusic.SmallDecrease += meDanceSpeedDebugSmallDecrease;
            meDanceSpeedCustomMusic.HelpText = "Adjust animation speed to your own music";

            meSettings = new MenuEntry(GLOBALS.szOptionsMenuName);
            meSettings.HelpText = "Conform " + GLOBALS.szGameName + " to your preferences";
            meSettings.Selected += meSettingsSelected;
            MenuEntries.Add(meSettings);

            meExit = new MenuEntry("Exit");
            meExit.Selected += meExitSelected;
            meExit.HelpText = "Exit to the Xbox 360 Dashboard";
            MenuEntries.Add(meExit);

            if (TrialMode.IsTrialMode)
            {
                meBuyScreen = new MenuEntry("Purchase Full Version");
                meBuyScreen.Selected += meBuyScreenTestSelected;
                meBuyScreen.HelpText = "More dances!  More music!  More arenas!";
                MenuEntries.Add(meBuyScreen);
            }
            UpdateDynamicMenuText();
        }
        /// <summary>
        /// Attaches a progress bar to whichever speed entry is in the menu. For canned music the
        /// fill is index / (count - 1): with 5 speeds and index 2 it is 2 / 4 = 0.5. For custom
        /// music it is speed / GLOBALS.iMaxDanceSpeedCustom: 100 against a maximum of 200 would
        /// give 0.5.
        /// </summary>
        void TagSpeedMenuEntry()
        {
            float fPercentage = 0.0f;
            if (m_bIsCustomMusic)
            {
                fPercentage = (float)m_iCustomMusicDanceSpeed / (float)GLOBALS.iMaxDanceSpeedCustom;

            }
            else
            {
                fPercentage = (float)m_iDanceSpeedMenuIndex / (float)(GLOBALS.iDanceSpeedsCannedMusic.Length - 1);
            }
            MENUENTRYISBAR bar = new MENUENTRYISBAR(fPercentage, GLOBALS.vSpeedBarSize, GLOBALS.cSpeedBarBackground, Color.White);
            (m_bIsCustomMusic ? meDanceSpeedCustomMusic : meDanceSpeed).Tag = bar;
        }
        /// <summary>
        /// Writes the speed label with frame stepping first, then zero speed shown as paused, then
        /// the percentage. It also refreshes the bar tag and enables or disables the options that
        /// trial mode blocks. Call it after any change to speed, frame-advance mode or trial state.
        /// </summary>
        void UpdateDynamicMenuText()
        {
            String szText = "Speed: ";
            String szFrameAdvance = "< Frame Step >";
            String szPaused = "< Paused >";
            if (m_bIsCustomMusic)
            {
                if (m_SceneManagerDance.InFrameAdvanceMode())
                {
                    meDanceSpeedCustomMusic.Text = szText + szFrameAdvance;
                } else if (m_iCustomMusicDanceSpeed == 0)
                {
                    meDanceSpeedCustomMusic.Text = szText + szPaused;
                } else
                {
                    meDanceSpeedCustomMusic.Text = szText + "< " + m_iCustomMusicDanceSpeed + "% >";
                }
            }
            else
            {
                if (m_SceneManagerDance != null && m_SceneManagerDance.InFrameAdvanceMode())
                {
                    meDanceSpeed.Text = szText + szFrameAdvance;
                }
                else if (GLOBALS.iDanceSpeedsCannedMusic[m_iDanceSpeedMenuIndex] == 0)
                {
                    meDanceSpeed.Text = szText + szPaused;
                }
                else
                {
                    meDanceSpeed.Text = szText + "< " + GLOBALS.iDanceSpeedsCannedMusic[m_iDanceSpeedMenuIndex] + "% >";
                }
            }
            TagSpeedMenuEntry();
            // The same five entries are switched together, so trial mode greys out Boogie,
            // Avatars, Synchronize, Mix It Up and Dance Floor as a group.
            if (TrialMode.IsTrialMode)
            {
                meBoogie.Enabled = false;
                meAddAvatar.Enabled = false;
                meSynchronizeDancers.Enabled = false;
                meMixItUp.Enabled = false;
                meDanceFloor.Enabled = false;

            }
            else
            {
                meBoogie.Enabled = true;
                meAddAvatar.Enabled = true;
                meSynchronizeDancers.Enabled = true;
                meMixItUp.Enabled = true;
                meDanceFloor.Enabled = true;
            }
        }
        /// <summary>
        /// Hands the option's camera type to the scene. Both orbit types also start a camera move
        /// toward the point of interest, so entering either orbit mode re-aims the view. Other
        /// types only change the control type.
        /// </summary>
        void ChangeCameraControlTypeBasedOnOptions()
        {
            m_SceneManagerDance.SetCameraControlType(GLOBALS.Options.cct);
            switch (GLOBALS.Options.cct)
            {
                case (CameraControlType.OrbitManual):
                    {
                        m_SceneManagerDance.InitiateCameraMoveInterestOnly();
                        break;
                    }
                case (CameraControlType.OrbitAuto):
                    {
                        m_SceneManagerDance.InitiateCameraMoveInterestOnly();
                        break;
                    }

            }
        }
        /// <summary>
        /// Stores the percentage and applies it as a factor, so 150 becomes 1.5 and 0 stops the
        /// animation. When bAdjustPlayState is true, a speed of 0 pauses and any other speed
        /// resumes or starts dancing through SetDanceState.
        /// </summary>
        void SetDanceSpeedCustomMusic(int iCustomAnimationSpeed, bool bAdjustPlayState)
        {
            m_iCustomMusicDanceSpeed = iCustomAnimationSpeed;
            m_SceneManagerDance.SetDanceAnimationSpeed(0.01f * m_iCustomMusicDanceSpeed);
            if (bAdjustPlayState)
            {
                if (m_iCustomMusicDanceSpeed == 0)
                {
                    SetDanceState(DanceState.Paused);
                }
                else
                {
                    SetDanceState(DanceState.Dancing);
                }
            }
        }
        /// <summary>
        /// Converts the table percentage to an animation factor and, for non-zero speeds, sets the
        /// sound bank's global "Pitch" to its size with a floor of 0.5. For example, 25 gives speed
        /// 0.25 and pitch 0.5, while -150 gives speed -1.5 and pitch 1.5. A speed of 0 leaves the
        /// pitch as it was and only pauses.
        /// </summary>
        void SetDanceSpeedCannedMusic(int iSpeed, bool bAdjustPlayState)
        {
            float fSpeed = iSpeed / 100.0f;
            m_SceneManagerDance.SetDanceAnimationSpeed(fSpeed);
            float fMag = Math.Abs(fSpeed);
            if (fMag < 0.5f)
            {
                fMag = 0.5f;
            }
            if (iSpeed == 0)
            {
                if (bAdjustPlayState)
                {
                    SetDanceState(DanceState.Paused);
                }
            }
            else
            {
                SharedSounds.SetGlobalVariable("Pitch", fMag);
                if (bAdjustPlayState)
                {
                    SetDanceState(DanceState.Dancing);
                }
            }
        }
        /// <summary>
        /// Points every avatar at one dance, or random dances when bMixItUp is set, then resets the
        /// speed to its default. The state is set to WaitingForPlay first so that the Dancing
        /// transition inside the speed setter counts as a new entry and calls StartDanceAnimation.
        /// Without this, a screen already in Dancing would keep its old animations running.
        /// </summary>
        void AskEveryoneToDance(int iDanceIndex, bool bOverride, bool bMixItUp)
        {
            String szName = GLOBALS.SharedFullAnimations.m_AnimationData[iDanceIndex].szName;
            SetDanceState(DanceState.WaitingForPlay);
            if (bMixItUp)
            {
                m_SceneManagerDance.SetRandomDanceAnimationsAtRandomTimes();
            }
            else
            {
                m_SceneManagerDance.SetDanceAnimation(NONE, false, bOverride, szName, true);
            }
            if (m_bIsCustomMusic)
            {
                m_iCustomMusicDanceSpeed = GLOBALS.iDefaultDanceSpeedCustom;
                SetDanceSpeedCustomMusic(m_iCustomMusicDanceSpeed, true);
                UpdateDynamicMenuText();
            }
            else
            {
                m_iDanceSpeedMenuIndex = GLOBALS.iDefaultDanceSpeedCannedIndex;
                SetDanceSpeedCannedMusic(GLOBALS.iDanceSpeedsCannedMusic[GLOBALS.iDefaultDanceSpeedCannedIndex], true);
                UpdateDynamicMenuText();
            }
        }
         void SetMixItUp(bool bMixItUp)
        {
            m_bMixItUp = bMixItUp;
        }
        /// <summary>
        /// This method is compiled away unless the SUPPRESS_STARTUP_DANCING symbol is defined, so
        /// its callers have no effect in builds without it.
        /// </summary>
        [System.Diagnostics.Conditional ("SUPPRESS_STARTUP_DANCING")]
        void SetSuppressDancingToCustomMusic(bool b)
        {
        }
        void TryToPlay(Song s)
        {
            MediaPlayer.Play(s);
        }
        /// <summary>
        /// An empty collection is not passed to MediaPlayer.Play. A message box is shown instead,
        /// and the dance state is left unchanged.
        /// </summary>
        void TryToPlay(SongCollection sc)
        {
            if (sc.Count != 0)
            {
                MediaPlayer.Play(sc);
            }
            else
            {
                ScreenManager.AddScreen(new MessageBoxScreen("There are no songs in this collection."), null);
            }
        }
        /// <summary>
        /// Enters freestyle once; the m_bFreeStyle guard makes repeat calls do nothing. Frame
        /// stepping is switched off first so the avatars animate. The camera is forced to manual
        /// orbit by writing GLOBALS.Options.cct, which is not saved here, and then re-aimed to the
        /// freestyle default view.
        /// </summary>
        void TurnOnFreeStyle(string szFreeStyleGamerTagOwner, SpriteBatch spriteBatch, bool bFollowMode)
        {
            if (!m_bFreeStyle)
            {
                TurnOffFrameAdvanceMode();
                m_SceneManagerDance.TurnOnFreestyle(bFollowMode, spriteBatch);
                m_InfoOverlayManager.SetVisibility(true);
                m_MenuVisibilityState.SetState(MenuVisibilityState.Visible); 
                GLOBALS.Options.cct = CameraControlType.OrbitManual;
                ChangeCameraControlTypeBasedOnOptions();
                m_SceneManagerDance.InitiateCameraMoveToDefaultViewFreestyle();

                m_bFreeStyle = true;
            }
        }
        /// <summary>
        /// Reverses TurnOnFreeStyle: it hides the overlay, leaves freestyle in the scene and
        /// returns the camera to the default view. The camera type forced on entry stays in the
        /// options.
        /// </summary>
        void TurnOffFreeStyle()
        {
            if (m_bFreeStyle)
            {
                m_InfoOverlayManager.SetVisibility(false);
                m_MenuVisibilityState.SetState(MenuVisibilityState.Visible); 
                m_SceneManagerDance.TurnOffFreestyle();
                m_SceneManagerDance.InitiateCameraMoveToDefaultView();
                m_bFreeStyle = false;
            }
        }
        void meFreestyleFollowYes(object sender,PlayerIndexEventArgs e)
        {
            String szGamerTag = HELPER.GetGamerTag((int)e.PlayerIndex);
            TurnOnFreeStyle(szGamerTag, ScreenManager.SpriteBatch, true );        
        }
        void meFreestyleFollowNo(object sender, PlayerIndexEventArgs e)
        {
            String szGamerTag = HELPER.GetGamerTag((int)e.PlayerIndex);
            TurnOnFreeStyle(szGamerTag, ScreenManager.SpriteBatch, false);        
        }
        /// <summary>
        /// Freestyle needs an avatar tied to the pressing controller. A null gamer tag stops here
        /// with a message. Otherwise a yes/no box chooses follow mode, and either answer enters
        /// freestyle.
        /// </summary>
        void meFreeStyleSelected(object sender, PlayerIndexEventArgs e)
        {
            SharedSounds.PlayCue("MenuSelect");
            String szGamerTag = HELPER.GetGamerTag((int)e.PlayerIndex);
            if (szGamerTag == null)
            {
                ScreenManager.AddScreen(new MessageBoxScreen("No avatar associated with this controller!"), e.PlayerIndex);
                return;
            }
            MessageBoxScreen m = new MessageBoxScreen("Want other avatars to\nfollow your dance moves?", true);
            m.Accepted += meFreestyleFollowYes;
            m.Cancelled += meFreestyleFollowNo;
            ScreenManager.AddScreen(m, e.PlayerIndex);
        }
        /// <summary>
        /// Tops the avatar count up to GLOBALS.iInitialAvatarsToAdd: a target of 6 with 2 avatars
        /// present adds 4, and with 8 present adds none. It then plays a random cue and a dance,
        /// alternating between mixed-up and synchronised dancing on each press.
        /// </summary>
        void meBoogieSelected(object sender, PlayerIndexEventArgs e)
        {
            SharedSounds.PlayCue("MenuSelect");
            if (!MediaPlayer.GameHasControl)
            {
                ScreenManager.AddScreen(new MessageBoxScreen(GLOBALS.szGuideWarning), null);
                return;
            }
            int iNumAvatarsToAdd;
            int iNumDesiredAvatars = GLOBALS.iInitialAvatarsToAdd;
            if (m_SceneManagerDance.TotalAvatars < iNumDesiredAvatars)
            {
                iNumAvatarsToAdd = iNumDesiredAvatars - m_SceneManagerDance.TotalAvatars;
            }
            else
            {
                iNumAvatarsToAdd = 0;
            }
            int iAnimationIndex;
            // With one animation the retry loop below could never pick a different index, so index
            // 0 is used directly.
            if (GLOBALS.SharedFullAnimations.m_AnimationData.Count == 1)
            {
                iAnimationIndex = 0;
            }
            else
            {
                // Retries until the random pick differs from the current cue, so each press
                // changes the music when more than one animation exists. When
                // m_iCurrentlyPlayingCannedMusic is NONE, the first pick is kept.
                do
                {
                    iAnimationIndex = HELPER.GetRandomDanceAnimationInt(TrialMode.IsTrialMode);
                } while (iAnimationIndex == m_iCurrentlyPlayingCannedMusic);
            }
            GenericAnimation? danceAnimation;

            // Mix-up mode passes no animation to the new avatars. Existing avatars still get one,
            // a random dance, so they are never left without an animation.
            if (m_bBoogieMixItUp)
            {
                danceAnimation = null;
            }
            else
            {
                danceAnimation = new GenericAnimation(GLOBALS.SharedFullAnimations.m_AnimationData[iAnimationIndex].szName, true);
            }
            if ((m_SceneManagerDance.TotalAvatars > 0))
            {

                GenericAnimation danceAnimationForRealz;
                if (danceAnimation == null)
                {
                    danceAnimationForRealz = new GenericAnimation(HELPER.GetRandomDanceAnimationString(false), true);
                }
                else
                {
                    danceAnimationForRealz = (GenericAnimation)danceAnimation;
                }
                m_SceneManagerDance.SetDanceAnimation(NONE, true, true, danceAnimationForRealz, true);
            }


            if (iNumAvatarsToAdd > 0)
            {
                m_SceneManagerDance.AddMultipleAvatars(ScreenManager.SpriteBatch, iNumAvatarsToAdd, null, danceAnimation);
            }

            if (MediaPlayer.GameHasControl)
            {

                PlayCannedMusic(iAnimationIndex);
            }
            SetMixItUp(m_bBoogieMixItUp);
            AskEveryoneToDance(iAnimationIndex, true, m_bBoogieMixItUp);
            // Flipped after use, so the next press takes the other mode.
            m_bBoogieMixItUp = !m_bBoogieMixItUp;

        }
        /// <summary>
        /// Stops the previous cue and resets the pitch, leaves custom-music mode (which stops the
        /// media player and swaps the speed menu entry back), then records and plays the new cue.
        /// Playing the cue is the last step because PlayMusic replaces m_MusicCue.
        /// </summary>
        void PlayCannedMusic(int iIndex)
        {
            StopCannedMusic();
            SwitchCustomMusicOnOff(false);
            m_iCurrentlyPlayingCannedMusic = iIndex;
            PlayMusic(GLOBALS.SharedFullAnimations.m_AnimationData[m_iCurrentlyPlayingCannedMusic].szCueName);
        }
        /// <summary>
        /// Handles the music choice. NONE means cancelled. -2 marks a Song or SongCollection
        /// carried in UserObject, which needs the full version and media-player control. Any other
        /// value is an animation index whose cue and dance are started; trial mode allows only
        /// indices below GLOBALS.iNumTrialSongs.
        /// </summary>
        void StartSpecificDanceMusicScreenHandler(object sender, NestedMenuChoiceEventArgs a)
        {
            if (a.ChoiceIndices[0] != NONE)
            {
                if (a.ChoiceIndices[0] == -2)
                {
                    if ((TrialMode.IsTrialMode))

                    {
                        HELPER.PostBuyScreen(ScreenManager, (PlayerIndex)a.PlayerIndex);
                    }
                    else
                    {
                        if (!MediaPlayer.GameHasControl)
                        {
                            ScreenManager.AddScreen(new MessageBoxScreen(GLOBALS.szGuideWarning), null);
                        }
                        else if (a.UserObject is Song)
                        {
                            // leave dance floor animations alone!
                            SwitchCustomMusicOnOff(true);
                            TryToPlay(a.UserObject as Song);
                            // Playing a single song waits for loudness so avatars idle until the
                            // track gets loud. For a collection this is left to the song-change
                            // event.
                            SetDanceState(DanceState.WaitingForLoudness);
                        }
                        else if (a.UserObject is SongCollection)
                        {
                            // leave dance floor animations alone!
                            SwitchCustomMusicOnOff(true);
                            TryToPlay(a.UserObject as SongCollection);
                        }
                        else
                        {
                            System.Diagnostics.Debug.Assert(false);// unknown object type
                        }
                    }

                }
                else
                {
                    if ((a.ChoiceIndices[0] >= GLOBALS.iNumTrialSongs && (TrialMode.IsTrialMode)))
                    {

                        HELPER.PostBuyScreen(ScreenManager, (PlayerIndex)a.PlayerIndex);
                    }
                    else
                    {
                        // Indices past the animation list fall through with no effect.
                        if (a.ChoiceIndices[0] < GLOBALS.SharedFullAnimations.AnimationCount)
                        {
                            if (!MediaPlayer.GameHasControl)
                            {
                                ScreenManager.AddScreen(new MessageBoxScreen(GLOBALS.szGuideWarning), null);
                            }
                            else
                            {
                                SetMixItUp(false);
                                // The dance is set up before PlayCannedMusic. PlayCannedMusic
                                // leaves custom-music mode, and that resets speeds without
                                // touching the dance state.
                                AskEveryoneToDance(a.ChoiceIndices[0], true, m_bMixItUp);
                                PlayCannedMusic(a.ChoiceIndices[0]);
                            }
                        }
                        // else ignore selection of invalid animation!!!!!
                    }
                }
            }
        }

        void meStartDanceMusicSelected(object sender, PlayerIndexEventArgs e)
        {
            SharedSounds.PlayCue("MenuSelect");

            DanceChoicesScreen screen = new DanceChoicesScreen("Start Dance");
            screen.MenuItemsChosen += StartSpecificDanceMusicScreenHandler;
            ScreenManager.AddScreen(screen, e.PlayerIndex);
        }
        /// <summary>
        /// Each choice index matches an animation index, because the list screen is filled in
        /// m_AnimationData order. Mix-up is turned off first so later StartDanceAnimation calls
        /// keep the shared move.
        /// </summary>
        void SynchronizeDancersHandler(object sender, GenericMenuChoiceEventArgs a)
        {
            if (a.ChoiceIndex != NONE)
            {
                String szNewDanceAnimationName = GLOBALS.SharedFullAnimations.m_AnimationData[a.ChoiceIndex].szName;
                SetMixItUp(false);
                m_SceneManagerDance.SetDanceAnimation(NONE, false, true, szNewDanceAnimationName, true);
                m_SceneManagerDance.StartDanceAnimation(NONE, false);
            }
        }
        /// <summary>
        /// The check order sets which message the player sees: trial mode first, then not dancing,
        /// then fewer than two avatars. The list screen is built before the checks but shown only
        /// if they all pass.
        /// </summary>
        void meSynchronizeDancersSelected(object sender, PlayerIndexEventArgs e)
        {
            SharedSounds.PlayCue("MenuSelect");
            PopListOfChoicesScreen screen = new PopListOfChoicesScreen("Synchronize To Dance Move");
            if (!PossibleToSyncOrDesyncAvatars(e))
            {
                return;
            }
            if (PrecludedFromDancingToCustomMusic())
            {
                return;
            }
            foreach (FullAnimation fa in GLOBALS.SharedFullAnimations.m_AnimationData)
            {
                screen.AddMenuEntry(fa.szMenuName, fa.szMenuHelpText, null);
            }
            screen.MenuItemChosen += SynchronizeDancersHandler;
            ScreenManager.AddScreen(screen, null);
        }
        /// <summary>
        /// Adds the starting avatars, all set to animation 0, which matches the first cue
        /// PlayMusicOnStartupYes plays.
        /// </summary>
        void AddRandomAvatars()
        {
            m_SceneManagerDance.AddMultipleAvatars(ScreenManager.SpriteBatch, GLOBALS.iInitialAvatarsToAdd, null, new GenericAnimation(GLOBALS.SharedFullAnimations.m_AnimationData[0].szName, true));
        }
        /// <summary>
        /// ChoiceIndices holds the avatar choice, the dance choice and the count. They are saved to
        /// GLOBALS so the next Avatars menu opens on the same avatar choice. A dance choice of 0
        /// copies the floor's current cue animation (or animation 0 when none plays), 1 gives no
        /// animation, and any other value n uses animation n - 2, so choice 3 means
        /// m_AnimationData[1].
        /// </summary>
        void AddAvatarForReal(object sender, NestedMenuChoiceEventArgs a)
        {
            GLOBALS.iLastAvatarAddChoice = a.ChoiceIndices[0];
            GLOBALS.iLastAvatarAddDanceChoice = a.ChoiceIndices[1];
            GLOBALS.iLastAvatarCountChoice = a.ChoiceIndices[2];

            int iDance = a.ChoiceIndices[1];
            int iCount = a.ChoiceIndices[2];
            AvatarDescription c;
            if (a.UserObject == null)
            {
                c = null;
            }
            else
            {
                c = a.UserObject as AvatarDescription;
            }
            RANGE rangeAvatars;
            int x;
            switch (iDance)
            {
                case 0:
                    GenericAnimation floorAnimation;
                    int iDanceFloorAnimationIndex;
                    if (m_iCurrentlyPlayingCannedMusic != NONE)
                    {
                        iDanceFloorAnimationIndex = m_iCurrentlyPlayingCannedMusic;
                    }
                    else
                    {
                        iDanceFloorAnimationIndex = 0;
                    }
                    String szDanceFileName = GLOBALS.SharedFullAnimations.m_AnimationData[iDanceFloorAnimationIndex].szName;
                    floorAnimation = new GenericAnimation(szDanceFileName, true);
                    rangeAvatars = m_SceneManagerDance.AddMultipleAvatars(ScreenManager.SpriteBatch, iCount, c, floorAnimation);
                    break;
                case 1:
                    rangeAvatars = m_SceneManagerDance.AddMultipleAvatars(ScreenManager.SpriteBatch, iCount, c, null);
                    break;
                default:
                    String szFileName = GLOBALS.SharedFullAnimations.m_AnimationData[iDance - 2].szName;
                    rangeAvatars = m_SceneManagerDance.AddMultipleAvatars(ScreenManager.SpriteBatch, iCount, c, new GenericAnimation(szFileName, true));
                    break;
            }
            // if we are actively dancing, start the new avatars dancing too
            if ((m_DanceState == DanceState.Dancing) || (m_DanceState == DanceState.Paused))
            {
                // The returned range is inclusive at both ends, so each newly added avatar joins
                // in, including while paused.
                for (x = rangeAvatars.iStart; x <= rangeAvatars.iStop; x++)
                {
                    m_SceneManagerDance.StartDanceAnimation(x, m_bMixItUp);
                }
            }
        }

        void AddAvatarHandler(object sender, NestedMenuChoiceEventArgs a)
        {

            // A string in UserObject marks the remove-all choice. Otherwise NONE in the first
            // index means cancelled.
            if (a.UserObject is String)
            {
                m_SceneManagerDance.RemoveAllAvatars();
            }
            else
            {
                if (a.ChoiceIndices[0] != NONE)
                {
                    AddAvatarForReal(sender, a);
                }
            }
        }
        void meAddAvatarSelected(object sender, PlayerIndexEventArgs e)
        {
            SharedSounds.PlayCue("MenuSelect");
            // Limits how many more avatars the menu offers: a cap of 10 with 4 present allows 6.
            int iMax = GLOBALS.iMaxAvatarsOnScreen - m_SceneManagerDance.GetAvatarNamesForMenu().Count;
            AddAvatarChoices screen = new AddAvatarChoices("Avatars", iMax);
            screen.MenuItemsChosen += AddAvatarHandler;
            screen.SetInitialSelection(GLOBALS.iLastAvatarAddChoice);
            ScreenManager.AddScreen(screen, null);
        }
        void TurnOnDefaultLightingColored()
        {
            GLOBALS.Options.lightingDesc.SetDefaultsColored();
        }
        void TurnOnDefaultLightingNormal()
        {
            GLOBALS.Options.lightingDesc.SetDefaults();
        }
        /// <summary>
        /// Floors listed in GLOBALS.szChangeToColor get the coloured lighting defaults and every
        /// other floor gets the normal ones. Either way the scene is relit at the end, so any user
        /// lighting change is overwritten on each floor change.
        /// </summary>
        void CheckForNewLightingOptions()
        {
            bool bMatch = false;

            // if the probe floor is the active floor, change to colored lights!
            {
                foreach (String szFloor in GLOBALS.szChangeToColor)
                {
                    if (HELPER.StringsAreIdenticalI(GLOBALS.szDanceFloors[GLOBALS.Options.iDanceFloor], szFloor))
                    {
                        TurnOnDefaultLightingColored();
                        bMatch = true;
                        break;
                    }
                }
            }

            // if no match, set to normal!
            if (!bMatch)
            {
                TurnOnDefaultLightingNormal();
            }
            m_SceneManagerDance.UpdateLighting();
        }
        /// <summary>
        /// Moves to the next floor and wraps: with 4 floors, index 3 goes to 0. The picture mode is
        /// reset, the new scene and its lighting loaded, and the options saved so the floor
        /// survives a restart.
        /// </summary>
        void meDanceFloorSelected(object sender, PlayerIndexEventArgs e)
        {
            int iOldFloor = GLOBALS.Options.iDanceFloor;
            iOldFloor++;
            if (iOldFloor >= GLOBALS.szDanceFloors.Length)
            {
                iOldFloor = 0;
            }
            GLOBALS.Options.iDanceFloor = iOldFloor;
            SharedSounds.PlayCue("MenuSelect");
            GLOBALS.Options.PictureMode = GLOBALS.PictureMode.Default;
            m_iDanceFloor = GLOBALS.Options.iDanceFloor;
            m_SceneManagerDance.LoadNewScene(GLOBALS.szDanceFloorScenePath + GLOBALS.szDanceFloors[m_iDanceFloor]);
            CheckForNewLightingOptions();
            GLOBALS.Options.Save();
            UpdateDynamicMenuText();
        }
        /// <summary>
        /// Applies the current table speed. The play state is changed only when already dancing or
        /// paused, so a speed change while idle does not start dancing.
        /// </summary>
        void ActuallySetDanceSpeedCannedAndUpdateMenuText()
        {
            bool b = (m_DanceState == DanceState.Dancing) || (m_DanceState == DanceState.Paused);
            SetDanceSpeedCannedMusic(GLOBALS.iDanceSpeedsCannedMusic[m_iDanceSpeedMenuIndex], b);
            UpdateDynamicMenuText();
        }

        void meDanceSpeedSelected(object sender, PlayerIndexEventArgs e)
        {
            if (m_SceneManagerDance.InFrameAdvanceMode())
            {
                TurnOffFrameAdvanceMode();
            }
            else
            {
                ActuallySetDanceSpeedCannedAndUpdateMenuText();
            }
        }
        void meDanceSpeedSmallIncrease(object sender, PlayerIndexEventArgs e)
        {
            // The trial check looks at the index the press would reach, so the buy screen appears
            // instead of passing GLOBALS.iMaxTrialDanceSpeedCannedIndex.
            if (TrialMode.IsTrialMode && m_iDanceSpeedMenuIndex + 1 > GLOBALS.iMaxTrialDanceSpeedCannedIndex)
            {
                HELPER.PostBuyScreen(ScreenManager, (PlayerIndex)e.PlayerIndex);
            }
            else
            {
                bool b = (m_DanceState == DanceState.Dancing) || (m_DanceState == DanceState.Paused);

                m_iDanceSpeedMenuIndex = ++m_iDanceSpeedMenuIndex;
                // Clamps at the last table entry: with 7 entries, pressing at index 6 leaves it at
                // 6.
                if (m_iDanceSpeedMenuIndex >= GLOBALS.iDanceSpeedsCannedMusic.Length)
                {
                    m_iDanceSpeedMenuIndex = GLOBALS.iDanceSpeedsCannedMusic.Length - 1;
                }
                SetDanceSpeedCannedMusic(GLOBALS.iDanceSpeedsCannedMusic[m_iDanceSpeedMenuIndex], b);
                UpdateDynamicMenuText();
            }
        }
        void meDanceSpeedSmallDecrease(object sender, PlayerIndexEventArgs e)
        {
            bool b = (m_DanceState == DanceState.Dancing) || (m_DanceState == DanceState.Paused);
            m_iDanceSpeedMenuIndex = --m_iDanceSpeedMenuIndex;
            if (m_iDanceSpeedMenuIndex < 0)
            {
                m_iDanceSpeedMenuIndex = 0;
            }
            SetDanceSpeedCannedMusic(GLOBALS.iDanceSpeedsCannedMusic[m_iDanceSpeedMenuIndex], b);
            UpdateDynamicMenuText();
        }
        /// <summary>
        /// Clamps to the custom range before applying. With a granularity of 10, pressing increase
        /// at 100 gives 110, and at the maximum it stays put. The state always follows, so 0 pauses
        /// the media player.
        /// </summary>
        void ChangeDanceSpeedCustomMusicAndUpdateMenuText(int iValue)
        {
            m_iCustomMusicDanceSpeed = iValue;
            if (m_iCustomMusicDanceSpeed > GLOBALS.iMaxDanceSpeedCustom)
            {
                m_iCustomMusicDanceSpeed = GLOBALS.iMaxDanceSpeedCustom;
            } else if (m_iCustomMusicDanceSpeed < GLOBALS.iMinDanceSpeedCustom)
            {
                m_iCustomMusicDanceSpeed = GLOBALS.iMinDanceSpeedCustom;
            }
            SetDanceSpeedCustomMusic(m_iCustomMusicDanceSpeed, true);
            UpdateDynamicMenuText();
        }
        /// <summary>
        /// On the custom-music entry a plain select only leaves frame stepping. Speed changes come
        /// from the small increase and decrease handlers.
        /// </summary>
        void meDanceSpeedDebugSelected(object sender, PlayerIndexEventArgs e)
        {
            if (m_SceneManagerDance.InFrameAdvanceMode())
            {
                TurnOffFrameAdvanceMode();
            }
        }
        void meDanceSpeedDebugSmallIncrease(object sender, PlayerIndexEventArgs e)
        {
            if (TrialMode.IsTrialMode && m_iCustomMusicDanceSpeed + GLOBALS.iCustomDanceSpeedGranularity > GLOBALS.iMaxTrialDanceSpeedCustom)
            {
                HELPER.PostBuyScreen(ScreenManager, (PlayerIndex)e.PlayerIndex);
            } 
            else
            {
                ChangeDanceSpeedCustomMusicAndUpdateMenuText(m_iCustomMusicDanceSpeed + GLOBALS.iCustomDanceSpeedGranularity);
            }
        }
        void meDanceSpeedDebugSmallDecrease(object sender, PlayerIndexEventArgs e)
        {
            ChangeDanceSpeedCustomMusicAndUpdateMenuText(m_iCustomMusicDanceSpeed - GLOBALS.iCustomDanceSpeedGranularity);
        }
        /// <summary>
        /// Returns false after showing either the buy screen or a message box, so callers only need
        /// to return.
        /// </summary>
        bool PossibleToSyncOrDesyncAvatars(PlayerIndexEventArgs e)
        {

            if (TrialMode.IsTrialMode)
            {
                HELPER.PostBuyScreen(ScreenManager, (PlayerIndex)e.PlayerIndex);
                return false;
            }
            if (m_DanceState != DanceState.Dancing)
            {
                ScreenManager.AddScreen(new MessageBoxScreen("Get some dance music goin' first!"), null);
                return false;
            }
            if (m_SceneManagerDance.GetAvatarNamesForMenu().Count < 2)
            {
                ScreenManager.AddScreen(new MessageBoxScreen("This option is only useful with multiple avatars.\nAdd some avatars to your scene via the\n\"Avatars\" menu option!"), null);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Mix-up is refused while the game lacks media-player control in trial mode. Otherwise
        /// every avatar gets a random dance at a random start time.
        /// </summary>
        void meMixItUpSelected(object sender, PlayerIndexEventArgs e)
        {
            SharedSounds.PlayCue("MenuSelect");
            if (!PossibleToSyncOrDesyncAvatars(e))
            {
                return;
            }
            if (PrecludedFromDancingToCustomMusic())
            {
                return;
            }
            SetMixItUp(true);
            m_SceneManagerDance.SetRandomDanceAnimationsAtRandomTimes();

        }
        void meLightingMenuItemChosen(object sender, EventArgs e)
        {
            m_SceneManagerDance.UpdateLighting();

        }

        void meLightingSelected(object sender, PlayerIndexEventArgs e)
        {
            SharedSounds.PlayCue("MenuSelect");
            LightingMenuScreen lmScreen = new LightingMenuScreen();
            lmScreen.MenuItemChosen += meLightingMenuItemChosen;
            ScreenManager.AddScreen(lmScreen, e.PlayerIndex);

        }
        /// <summary>
        /// Callback for the options screen, not a menu entry. It re-applies shuffle, camera type,
        /// lighting and field of view from GLOBALS.Options.
        /// </summary>
        void meSettingsSelected(object sender, EventArgs e)
        {
            // this is a little backwards, but only performed when we
            // exit the menu
            MediaPlayer.IsShuffled = GLOBALS.Options.bShuffleCustomMusic;
            ChangeCameraControlTypeBasedOnOptions();
            m_SceneManagerDance.UpdateLighting();
            m_SceneManagerDance.SetCameraFieldOfView(GLOBALS.Options.iFieldOfView);
        }
        void meSettingsSelected(object sender, PlayerIndexEventArgs e)
        {
            SharedSounds.PlayCue("MenuSelect");
            OptionsMenuScreen oScreen = new OptionsMenuScreen();
            oScreen.MenuItemChosen += meSettingsSelected;
            ScreenManager.AddScreen(oScreen, null);
        }
        void meBuyScreenTestSelected(object sender, PlayerIndexEventArgs e)
        {
            if (TrialMode.IsTrialMode)
            {
                SharedSounds.PlayCue("MenuSelect");
                if (!HELPER.ShowMarketplaceUIForSignedInGamerOrNot((PlayerIndex)e.PlayerIndex))
                {
                    ScreenManager.AddScreen(new MessageBoxScreen("Sorry, this controller's profile\ncannot purchase content"), e.PlayerIndex);
                }
            }
        }
        void meHideMenuSelected(object sender, PlayerIndexEventArgs e)
        {
            m_MenuVisibilityState.SetState(MenuVisibilityState.Invisible);

        }
        void meMessageBoxTestSelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new MessageBoxScreen("Test is a test message!"), e.PlayerIndex);
        }

        /// <summary>
        /// Index 0 is "Resume Dancing" and returns without action. Any other chosen index exits the
        /// game.
        /// </summary>
        void ExitGameHandler(object sender, GenericMenuChoiceEventArgs a)
        {
            if (a.ChoiceIndex != NONE)
            {
                if (a.ChoiceIndex == 0)
                {
                    return;
                }
                else
                {
                    GLOBALS.Game.Exit();
                }

            }

        }
        void PopExitGameMenu(object sender, PlayerIndex p)
        {
            PopListOfChoicesScreen screen = new PopListOfChoicesScreen("Exit");
            screen.AddMenuEntry("Resume Dancing", "Get Back To The Dance Floor", null);
            screen.AddMenuEntry("Exit To Dashboard", "Exit To The Xbox 360 Dashboard", null);
            screen.MenuItemChosen += ExitGameHandler;
            ScreenManager.AddScreen(screen, p);

            // In trial mode the buy screen is added after the exit list, so both are pushed by one
            // Back or Exit press.
            if ((TrialMode.IsTrialMode))

            {
                HELPER.PostBuyScreen(ScreenManager, p);
            }
        }
        void meExitSelected(object sender, PlayerIndexEventArgs e)
        {
            SharedSounds.PlayCue("MenuSelect");
            PopExitGameMenu(sender, e.PlayerIndex);
        }
        /// <summary>
        /// Loads both animation sets before sounds and options, because DeferredInit and the menu
        /// handlers index GLOBALS.SharedFullAnimations. Failed option loading falls back to
        /// defaults. Resetting elapsed time keeps the game loop from trying to catch up the time
        /// spent loading.
        /// </summary>
        public override void LoadContent()
        {
            // Preload animations, for faster loading later on
            GLOBALS.SharedShortAnimations = new SharedAnimations();
            GLOBALS.SharedShortAnimations.Initialize(GLOBALS.szShortAnimationContentRootPath, "Content/XML/AnimationsShort.XML", ScreenManager, true);
            GLOBALS.SharedFullAnimations = new SharedAnimations();
            GLOBALS.SharedFullAnimations.Initialize(GLOBALS.szFullAnimationContentRootPath, "Content/XML/Animations.XML", ScreenManager, true);
            SharedSounds.LoadContent(GLOBALS.ContentManager);
            GLOBALS.Options = new OPTIONS();
            if (!GLOBALS.Options.Load())
            {
                GLOBALS.Options.SetDefaults();
            }
            MediaPlayer.IsShuffled = GLOBALS.Options.bShuffleCustomMusic;
            ScreenManager.Game.ResetElapsedTime();
        }
        public override void UnloadContent()
        {
            StopCannedMusic();
        }
        /// <summary>
        /// Also puts the pitch back to 1, so a later cue or custom music is not played at a
        /// leftover canned speed.
        /// </summary>
        void StopCannedMusic()
        {
            if (m_MusicCue != null)
            {
                m_MusicCue.Stop(AudioStopOptions.AsAuthored);
                m_MusicCue = null;
            }
            SharedSounds.SetGlobalVariable("Pitch", 1.0f);
        }
        /// <summary>
        /// Replaces m_MusicCue without stopping the old cue. Callers that may already have one
        /// playing go through PlayCannedMusic, which stops it first.
        /// </summary>
        void PlayMusic(String szCueName)
        {
            m_MusicCue = SharedSounds.GetCue(szCueName);
            m_MusicCue.Play();
        }
        
        /// <summary>
        /// Leaving frame stepping means restoring the default speed for the current music type. The
        /// state change that follows a non-zero speed calls DisableFrameAdvanceMode inside
        /// SetDanceState.
        /// </summary>
        void TurnOffFrameAdvanceMode()
        {
            if (m_bIsCustomMusic)
            {
                m_iCustomMusicDanceSpeed = GLOBALS.iDefaultDanceSpeedCustom;
                ChangeDanceSpeedCustomMusicAndUpdateMenuText(m_iCustomMusicDanceSpeed);
            }
            else
            {
                m_iDanceSpeedMenuIndex = GLOBALS.iDefaultDanceSpeedCannedIndex;
                ActuallySetDanceSpeedCannedAndUpdateMenuText();
            }
        }
        /// <summary>
        /// Entering or stepping frames sets the speed to 0, which pauses the cue or media player
        /// through SetDanceState. Each shoulder press in frame stepping keeps the audio paused.
        /// </summary>
        void SetFrameAdvanceMode(FRAMEADVANCECOMMAND Command)
        {
            m_SceneManagerDance.SetFrameAdvanceMode(Command);
            if (m_bIsCustomMusic)
            {
                SetDanceSpeedCustomMusic(0, true);
            }
            else
            {
                SetDanceSpeedCannedMusic(0, true);
            }
        }
        /// <summary>
        /// A new custom track sends the avatars back to idle until the track's volume passes the
        /// loud threshold.
        /// </summary>
        void ActiveSongChanged(object sender, EventArgs e)
        {
            if (m_bIsCustomMusic)
            {
                if (MediaPlayer.Queue.ActiveSong != null)
                {
                    SetDanceState(DanceState.WaitingForLoudness);
                }
            }

        }
        /// <summary>
        /// Maps media-player states onto dance states for custom music only. Playing waits for
        /// loudness unless already dancing, so a resume that is already in Dancing does not stop
        /// the avatars.
        /// </summary>
        void MediaStateChanged(object sender, EventArgs e)
        {
            if (m_bIsCustomMusic)
            {
                switch (MediaPlayer.State)
                {
                    case MediaState.Paused:
                        SetDanceState(DanceState.Paused);
                        break;
                    case MediaState.Playing:
                        if (m_DanceState != DanceState.Dancing)
                        {
                            SetDanceState(DanceState.WaitingForLoudness);
                        }
                        break;
                    case MediaState.Stopped:
                        SetDanceState(DanceState.WaitingForPlay);
                        break;
                }
                m_PreviousMediaState = MediaPlayer.State;
            }
        }


        
        /* 
         * 
         *  The dance state basically determines what particular animation every avatar is doing at any
         *  given time based on what music is coming out of the speakers
         * 
         */
        void SetDanceState(DanceState p_DanceState)
        {
            // Each case acts only on a change of state, so repeated calls with the same state do
            // nothing besides the final assignment. The assignment at the end happens even when
            // the Dancing branch is blocked by PrecludedFromDancingToCustomMusic, so the recorded
            // state can be Dancing while the avatars are still idle.
            switch (p_DanceState)
            {
                case DanceState.WaitingForPlay:
                    if (m_DanceState != DanceState.WaitingForPlay)
                    {
                        m_SceneManagerDance.StartIdleAnimation(NONE);
                    }
                    break;
                case DanceState.Yawning:
                    if (m_DanceState != DanceState.Yawning)
                    {
                        m_SceneManagerDance.StartIdleAnimation(NONE);
                    }
                    break;
                case DanceState.Dancing:
                    if (m_DanceState != DanceState.Dancing)
                    {
                        if (!PrecludedFromDancingToCustomMusic())
                        {
                            // custom music and for some reason you're in frame mode with a non-0 speed,
                            // get out right away!!!
                            if ((m_bIsCustomMusic) && (m_iCustomMusicDanceSpeed != 0))
                            {
                                m_SceneManagerDance.DisableFrameAdvanceMode();
                            }

                            // canned music and for some reason you're in frame mode with a non-0 speed,
                            // get out right away!!!
                            if ((!m_bIsCustomMusic) && (GLOBALS.iDanceSpeedsCannedMusic[m_iDanceSpeedMenuIndex] != 0))
                            {
                                m_SceneManagerDance.DisableFrameAdvanceMode();
                            }
                            // Coming from Paused resumes the audio and keeps the avatars' current
                            // animations. From any other state the dance animations start fresh,
                            // which is why AskEveryoneToDance first drops to WaitingForPlay.
                            if (m_DanceState == DanceState.Paused)
                            {
                                if (m_bIsCustomMusic)
                                {
                                    if (m_bIsCustomMusic)
                                    {
                                        MediaPlayer.Resume();
                                    }
                                }
                                else
                                {
                                    if (m_MusicCue != null && m_MusicCue.IsPaused)
                                    {
                                        m_MusicCue.Resume();
                                    }
                                }
                            }
                            else
                            {
                                m_SceneManagerDance.StartDanceAnimation(NONE, m_bMixItUp);
                            }
                        }
                    }
                    break;
                case DanceState.WaitingForLoudness:
                    if (m_DanceState != DanceState.WaitingForLoudness)
                    {
                        m_SceneManagerDance.StartIdleAnimation(NONE);
                    }
                    break;
                // Only the audio is paused here. The avatars are held still by the zero speed that
                // callers set before this state.
                case DanceState.Paused:
                    if (m_DanceState != DanceState.Paused)
                    {
                        if (m_bIsCustomMusic)
                        {
                            MediaPlayer.Pause();
                        }
                        else
                        {
                            if (m_MusicCue != null)
                            {
                                m_MusicCue.Pause();
                            }
                        }
                    }
                    break;

            }
            m_DanceState = p_DanceState;
        }
        /// <summary>
        /// Does nothing when the mode is unchanged. Turning custom mode on is silently refused in
        /// trial mode. It stops the cue, forgets the canned index, swaps the custom speed entry
        /// into the canned entry's menu slot and waits for loudness. Turning it off stops the media
        /// player, resets both speeds and swaps the canned entry back.
        /// </summary>
        void SwitchCustomMusicOnOff(bool bIsCustomMusic)
        {
            if (bIsCustomMusic != m_bIsCustomMusic)
            {
                if (bIsCustomMusic)
                {
                    if (TrialMode.IsTrialMode)
                    {
                        return;
                    }
                    m_bIsCustomMusic = bIsCustomMusic;
                    m_iCurrentlyPlayingCannedMusic = NONE;
                    m_iDanceSpeedMenuIndex = GLOBALS.iDefaultDanceSpeedCannedIndex;
                    StopCannedMusic();
                    int iItemInMenu = MenuEntries.IndexOf(meDanceSpeed);
                    // Replacing in place keeps the selected index pointing at the same menu
                    // position.
                    MenuEntries[iItemInMenu] = meDanceSpeedCustomMusic;
                    UpdateDynamicMenuText();
                    SetDanceSpeedCustomMusic(m_iCustomMusicDanceSpeed, false);
                    SetDanceState(DanceState.WaitingForLoudness);
                    MediaPlayer.IsVisualizationEnabled = true;
                }
                else
                {
                    m_bIsCustomMusic = bIsCustomMusic;
                    MediaPlayer.IsVisualizationEnabled = false;
                    MediaPlayer.Stop();
                    m_iCustomMusicDanceSpeed = GLOBALS.iDefaultDanceSpeedCustom;
                    m_iDanceSpeedMenuIndex = GLOBALS.iDefaultDanceSpeedCannedIndex;
                    SetDanceSpeedCannedMusic(GLOBALS.iDanceSpeedsCannedMusic[m_iDanceSpeedMenuIndex], false);
                    int iItemInMenu = MenuEntries.IndexOf(meDanceSpeedCustomMusic);
                    MenuEntries[iItemInMenu] = meDanceSpeed;
                }
            }
        }
        /// <summary>
        /// True only when the media player is out of the game's hands during trial mode, the one
        /// case where dancing to guide-played music is refused.
        /// </summary>
        bool PrecludedFromDancingToCustomMusic()
        {
            if ((MediaPlayer.GameHasControl == false) && TrialMode.IsTrialMode)

            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Acts on a change in MediaPlayer.GameHasControl since the last call, and does nothing
        /// before the screen is Active. Losing control shows a one-time notice and then either
        /// idles (trial) or switches to custom-music mode. Regaining control returns to canned mode
        /// and idles.
        /// </summary>
        void HandleGameBeingInControl()
        {
            if (m_InitializationState != InitializationState.Active)
            {
                return;
            }
            // this handles if the game had control before and now it doesn't...
            if (m_bGameHasControl && !MediaPlayer.GameHasControl)
            {
                if (TrialMode.IsTrialMode)
                {
                    if (!m_bAlreadyPoppedCustomMusicDialog)
                    {
                        ScreenManager.AddScreen(new MessageBoxScreen("You have chosen to play custom music\nvia the Xbox 360 Guide. Avatars can\ndance to custom music in the full version\n of " + GLOBALS.szGameName + "."), null);
                        m_bAlreadyPoppedCustomMusicDialog = true;
                    }
                    SetDanceState(DanceState.WaitingForPlay);
                }
                else
                {
                    
                    if (!m_bAlreadyPoppedNoVolumeDataDialog)
                    {
                        ScreenManager.AddScreen(new MessageBoxScreen("Note that when dancing to music played\nvia the guide, avatars will dance continuously\nand not react to it.  For avatars to\nrespond to custom music, it must be played via\n"+GLOBALS.szGameName+"'s menus."), null);
                        m_bAlreadyPoppedNoVolumeDataDialog = true;
                    }
                    
                    SwitchCustomMusicOnOff(true);
                    SetDanceState(DanceState.WaitingForLoudness);
                }
            }
                // this handles if the game didn't have control before and now it does
            else if (!m_bGameHasControl && MediaPlayer.GameHasControl)
            {
                SwitchCustomMusicOnOff(false);
                SetDanceState(DanceState.WaitingForPlay);

            }

            // The trial notice can appear again after control comes back and is lost once more.
            // The no-volume notice is only ever set, so it appears once per screen.
            if (MediaPlayer.GameHasControl)
            {
                m_bAlreadyPoppedCustomMusicDialog = false;
            }
            m_bGameHasControl = MediaPlayer.GameHasControl;
        }
        /// <summary>
        /// Uses hysteresis on HELPER.Volume(): dancing starts above iVolumeThreshholdHighDefault
        /// percent and stops below iVolumeThreshholdLowDefault percent. A threshold of 10 compares
        /// against 0.1. Freestyle blocks both transitions.
        /// </summary>
        void UpdateAnimationsBasedOnVizData()
        {
            // This doesn't work with canned music due to limitations with the Xact 
            // miscue system
            if (m_bIsCustomMusic)
            {
                float f = HELPER.Volume();
                if (m_DanceState == DanceState.WaitingForLoudness)
                {
                    if (f > .01f * GLOBALS.iVolumeThreshholdHighDefault && !m_bFreeStyle)
                    {
                        SetDanceState(DanceState.Dancing);
                    }
                }
                if (m_DanceState == DanceState.Dancing)
                {
                    if (f < .01f * GLOBALS.iVolumeThreshholdLowDefault && !m_bFreeStyle)
                    {
                        SetDanceState(DanceState.WaitingForLoudness);
                    }
                }
            }
        }
        void HandleChangesInMusic()
        {
            // Control is checked first so that a switch into custom mode in this frame is already
            // in m_bIsCustomMusic when the volume check runs.
            HandleGameBeingInControl();
            UpdateAnimationsBasedOnVizData();
        }
        /// <summary>
        /// Runs when TrialMode reports a change. The purchase entry is removed and the selection
        /// reset to 0, because the selected index may point past the shortened list. Forcing
        /// m_bGameHasControl to true and rechecking makes HandleGameBeingInControl treat
        /// guide-played music as a new loss of control, which now leads to custom-music mode.
        /// </summary>
        void HandleTrialModeChanged()
        {
            if (TrialMode.HandleTrialModeChanged())
            {
                
                MenuEntries.Remove(meBuyScreen);
                selectedEntry = 0;
                if (m_bIsCustomMusic || !m_bGameHasControl)
                {
                    m_bGameHasControl = true;
                    HandleChangesInMusic();
                }
                UpdateDynamicMenuText();
            }
        }
        
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // DeferredInit sets the state to Active, so this runs on the first Update only.
            if (m_InitializationState == InitializationState.WaitingForDeferredInit)
            {
                DeferredInit();
            }
            // Makes the menu visible again when returning from a dialog or sub-screen that was
            // covering this one.
            if (!m_bWasActiveLastUpdate && IsActive)
            {
                m_MenuVisibilityState.SetState(MenuVisibilityState.Visible);
            }
            m_bWasActiveLastUpdate = IsActive;
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            if (!IsActive)
            {
                // don't need to update state (in fact, 
                // it would cause an unhandle exception)
                return;
            }
            m_SceneManagerDance.Update(gameTime);
            HandleChangesInMusic();
            HandleTrialModeChanged();
            if (m_bFreeStyle)
            {
                m_InfoOverlayManager.Update(gameTime);
            }
            // Drives the "Press Start" blink. It advances only on active frames, so the blink
            // freezes while another screen has focus.
            m_iFrameCounter++;
        }
        
        /// <summary>
        /// Each button is tested separately, so the result is true if any listed button is newly
        /// pressed.
        /// </summary>
        bool CheckForRelevantButtonPressedFreestyle(InputState input)
        {
            PlayerIndex player;
            bool bRelevant = false;
            if (input.IsNewButtonPress(Buttons.Start, ControllingPlayer, out player))
            {
                bRelevant = true;
            }
            if (input.IsNewButtonPress(Buttons.Back, ControllingPlayer, out player))
            {
                bRelevant = true;
            }
            return bRelevant;


        }
        bool CheckForRelevantButtonPressedNonFreestyle(InputState input)
        {
            PlayerIndex player;
            bool bRelevant = false;
            if (input.IsNewButtonPress(Buttons.A, ControllingPlayer, out player))
            {
                bRelevant = true;
            }
            if (input.IsNewButtonPress(Buttons.B, ControllingPlayer, out player))
            {
                bRelevant = true;
            }
            if (input.IsNewButtonPress(Buttons.X, ControllingPlayer, out player))
            {
                bRelevant = true;
            }
            if (input.IsNewButtonPress(Buttons.Y, ControllingPlayer, out player))
            {
                bRelevant = true;
            }
            if (input.IsNewButtonPress(Buttons.DPadDown, ControllingPlayer, out player))
            {
                bRelevant = true;
            }
            if (input.IsNewButtonPress(Buttons.DPadLeft, ControllingPlayer, out player))
            {
                bRelevant = true;
            }
            if (input.IsNewButtonPress(Buttons.DPadRight, ControllingPlayer, out player))
            {
                bRelevant = true;
            }
            if (input.IsNewButtonPress(Buttons.DPadUp, ControllingPlayer, out player))
            {
                bRelevant = true;
            }
            // In free-roam camera the left stick moves the camera, so its presses do not bring the
            // menu back.
            if (GLOBALS.Options.cct != CameraControlType.FreeRoam)
            {
                if (input.IsNewButtonPress(Buttons.LeftThumbstickDown, ControllingPlayer, out player))
                {
                    bRelevant = true;
                }
                if (input.IsNewButtonPress(Buttons.LeftThumbstickUp, ControllingPlayer, out player))
                {
                    bRelevant = true;
                }
                if (input.IsNewButtonPress(Buttons.LeftThumbstickLeft, ControllingPlayer, out player))
                {
                    bRelevant = true;
                }
                if (input.IsNewButtonPress(Buttons.LeftThumbstickRight, ControllingPlayer, out player))
                {
                    bRelevant = true;
                }
            }
            return bRelevant;
           

        }
        void ExitFreestyleModeYes(object sender, PlayerIndexEventArgs args)
        {
            TurnOffFreeStyle();
        }
        void ExitFreestyleModeNo(object sender, PlayerIndexEventArgs args)
        {
        }
        /// <summary>
        /// First, Start or Back restores a hidden menu and the press is swallowed. Then the scene
        /// gets the input, each of the four pads is read for stick position plus a short
        /// animation's button, and Start, Back and the right stick are handled last.
        /// </summary>
        void HandleControllerInputFreestyle(InputState input)
        {
            PlayerIndex player;
            if (CheckForRelevantButtonPressedFreestyle(input))
            {
                MenuVisibilityState current_state = m_MenuVisibilityState.GetState();
                m_MenuVisibilityState.SetState(MenuVisibilityState.Visible);
                if (current_state == MenuVisibilityState.Invisible)
                {
                    return;
                }
            }
            if (m_InfoOverlayManager.IsVisible)
            {
                m_MenuVisibilityState.SetState(MenuVisibilityState.Visible);

            }
            m_SceneManagerDance.HandleInput(input);
            StickPos detectedPos = StickPos.None;
            // Diagonals are folded onto the four main directions before matching. The overlay
            // shows the position from the highest-numbered pad that is not at rest.
            for (int a = 0; a < 4; a++)
            {
                String szGamerTag = HELPER.GetGamerTag(a);
                StickPos p = HELPER.GetStickPos(ref input.CurrentGamePadStates[a]);
                if (p == StickPos.UpLeft)
                {
                    p = StickPos.Up;
                }
                if (p == StickPos.UpRight)
                {
                    p = StickPos.Right;
                }
                if (p == StickPos.DownRight)
                {
                    p = StickPos.Down;
                }
                if (p == StickPos.DownLeft)
                {
                    p = StickPos.Left;
                }
                if (p != StickPos.None)
                {
                    detectedPos = p;
                }

                foreach (FullAnimation fa in GLOBALS.SharedShortAnimations.m_AnimationData)
                {
                    
                    if (fa.StickPos == p)
                    {
                        // Only the first matching short animation per pad is played, and trial
                        // mode blocks the Up, Right and Down sets. The animation goes to the
                        // avatar belonging to that pad's gamer tag.
                        if (input.IsNewButtonPress(fa.Buttons, (PlayerIndex)a, out player))
                        {
                            if (TrialMode.IsTrialMode && (p == StickPos.Up || p == StickPos.Right || p == StickPos.Down))
                            {
                                HELPER.PostBuyScreen(ScreenManager, (PlayerIndex)a);
                            }
                            else
                            {
                                GenericAnimation animation = new GenericAnimation(fa.szName,true, AnimationCategory.Short);
                                m_SceneManagerDance.StartAnimationInAnimationManager(szGamerTag, animation, true);
                            }
                            break;
                        }
                    }
                }
            }


            m_InfoOverlayManager.SetStickPos(detectedPos);
            if (input.IsNewButtonPress(Buttons.Start, ControllingPlayer, out player))
            {
                if (m_InfoOverlayManager.IsVisible)
                {
                    m_InfoOverlayManager.SetVisibility(false);
                    return;
                }
                if (!m_InfoOverlayManager.IsVisible)
                {
                    m_InfoOverlayManager.SetVisibility(true);
                    return;
                }
            }
            if (input.IsNewButtonPress(Buttons.Back, ControllingPlayer, out player))
            {
                MessageBoxScreen m = new MessageBoxScreen("Exit Freestyle Mode?", true);
                m.Accepted += ExitFreestyleModeYes;
                m.Cancelled += ExitFreestyleModeNo;
                ScreenManager.AddScreen(m, player);
                return;
            }
            // Unlike the non-freestyle handler, leaving auto-orbit here always picks manual orbit.
            // The saved type is recorded but not restored.
            if (input.IsNewButtonPress(Buttons.RightStick, ControllingPlayer, out player))
            {
                if (GLOBALS.Options.cct == CameraControlType.OrbitAuto)
                {
                    GLOBALS.Options.cct = CameraControlType.OrbitManual;
                }
                else
                {
                    m_LastNonAutoOrbitCCT = GLOBALS.Options.cct;
                    GLOBALS.Options.cct = CameraControlType.OrbitAuto;
                }
                ChangeCameraControlTypeBasedOnOptions();
            }

        }

        /// <summary>
        /// Until Start or A is first pressed, the scene only gets FakeHandleInputPriorToStart.
        /// After that, the scene consumes its input first and the buttons it returns go to
        /// HELPER.FilterInputState before the menu sees them. A press that only reveals a hidden
        /// menu goes no further, and the buttons are re-enabled at the end of every pass that gets
        /// past the startup check.
        /// </summary>
        void HandleControllerInputNonFreestyle(InputState input)
        {
            
            PlayerIndex player;
            if (!m_bInitialButtonPressed)
            {
                // The || stops at Start, so A is not tested when Start is newly pressed.
                if (input.IsNewButtonPress(Buttons.Start, ControllingPlayer, out player) ||
                    input.IsNewButtonPress(Buttons.A, ControllingPlayer, out player))
                {
                    m_bInitialButtonPressed = true;
                    SharedSounds.PlayCue("MenuSelect");
                    m_MenuVisibilityState.SetState(MenuVisibilityState.Visible);
                    return;
                }
                else
                {
                    m_SceneManagerDance.FakeHandleInputPriorToStart();
                    return;
                }
            }
            Buttons gb;
            bool bExit = false;
            gb = m_SceneManagerDance.HandleInput(input);
            HELPER.FilterInputState(gb, input);

            if (CheckForRelevantButtonPressedNonFreestyle(input))
            {
                MenuVisibilityState current_state = m_MenuVisibilityState.GetState();
                m_MenuVisibilityState.SetState(MenuVisibilityState.Visible);

                if (current_state == MenuVisibilityState.Invisible)
                {
                    return;
                }
            }

            
            // A new B press skips the whole chain, including base.HandleInput, so B never backs
            // out of this top-level menu.
            if (!input.IsNewButtonPress(Buttons.B, ControllingPlayer, out player))
            {
                if (input.IsNewButtonPress(Buttons.Back, ControllingPlayer, out player))
                {
                    bExit = true;
                }
                else if (input.IsNewButtonPress(Buttons.Y, ControllingPlayer, out player))
                {
                    m_MenuVisibilityState.SetState(MenuVisibilityState.Invisible);
                }
                else if (input.IsNewButtonPress(Buttons.X, ControllingPlayer, out player))
                {
                    if (m_SceneManagerDance.InFrameAdvanceMode())
                    {
                        TurnOffFrameAdvanceMode();
                    }
                    else
                    {
                        SetFrameAdvanceMode(FRAMEADVANCECOMMAND.DoNothing);
                    }
                    UpdateDynamicMenuText();
                }
                else if (input.IsNewButtonPress(Buttons.RightShoulder, ControllingPlayer, out player))
                {
                    if (m_SceneManagerDance.InFrameAdvanceMode())
                    {
                        SetFrameAdvanceMode(FRAMEADVANCECOMMAND.Forward);
                    }
                    else if (m_bIsCustomMusic)
                    {
                        MediaPlayer.MoveNext();
                    }
                    else
                    {
                        SetFrameAdvanceMode(FRAMEADVANCECOMMAND.DoNothing);
                    }
                    UpdateDynamicMenuText();
                }
                else if (input.IsNewButtonPress(Buttons.LeftShoulder, ControllingPlayer, out player))
                {
                    if (m_SceneManagerDance.InFrameAdvanceMode())
                    {
                        SetFrameAdvanceMode(FRAMEADVANCECOMMAND.Backward);
                    }
                    else if (m_bIsCustomMusic)
                    {
                        MediaPlayer.MovePrevious();
                    }
                    else
                    {
                        SetFrameAdvanceMode(FRAMEADVANCECOMMAND.DoNothing);
                    }
                    UpdateDynamicMenuText();
                }
                else if (input.IsNewButtonPress(Buttons.RightStick, ControllingPlayer, out player))
                {
                    if (GLOBALS.Options.cct == CameraControlType.OrbitAuto)
                    {
                        GLOBALS.Options.cct = m_LastNonAutoOrbitCCT;
                    }
                    else
                    {
                        m_LastNonAutoOrbitCCT = GLOBALS.Options.cct;
                        GLOBALS.Options.cct = CameraControlType.OrbitAuto;
                    }
                    ChangeCameraControlTypeBasedOnOptions();
                }
                else
                {
                    base.HandleInput(input);
                }
            }

           // player holds the index from the Back test, the last out-assignment made before bExit
           // was set.
           if (bExit)
            {
                PopExitGameMenu(this, player);
                SharedSounds.PlayCue("MenuBack");
            }
            input.EnableButtons();
            
        }
        public override void HandleInput(InputState input)
        {
            if (!m_bFreeStyle)
            {
                HandleControllerInputNonFreestyle(input);
            }
            else
            {
                HandleControllerInputFreestyle(input);
            }
            
        }

        
        /// <summary>
        /// Nothing is drawn until the initial button press. Without freestyle, the glyphs hide with
        /// the menu and add frame-step buttons while stepping. With freestyle, they offer help
        /// toggling and exit. Both use the menu's current alpha.
        /// </summary>
        public override void DrawHelpGlyphs(SpriteBatch spriteBatch, GameTime gameTime)
        {
            HELPGLYPHS help_glyphs = new HELPGLYPHS();
            if (!m_bInitialButtonPressed)
            {
                return;
            }
            if (GLOBALS.Options.cct == CameraControlType.OrbitAuto)
            {
                help_glyphs.Add(SharedGraphics.m_RStickClick, "Exit Auto-Orbit");
            }
            else
            {
                help_glyphs.Add(SharedGraphics.m_RStickClick, "Auto-Orbit Camera");
            }

            float fAlphaAsFloat;
            if (!m_bFreeStyle)
            {
                fAlphaAsFloat = GetAlphaAsFloat();
                if (m_MenuVisibilityState.GetState() == MenuVisibilityState.Invisible)
                {
                    return;
                }
                if (m_SceneManagerDance != null && m_SceneManagerDance.InFrameAdvanceMode())
                {
                    help_glyphs.Add(SharedGraphics.m_texButtonX, "Exit Frame-Step");
                    help_glyphs.Add(SharedGraphics.m_texButtonLeftShoulder, "Previous Frame");
                    help_glyphs.Add(SharedGraphics.m_texButtonRightShoulder, "Next Frame");
                }
            }
            else
            {
                fAlphaAsFloat = GetAlphaAsFloat();

                if (m_InfoOverlayManager.IsVisible)
                {
                    help_glyphs.Add(SharedGraphics.m_texButtonStart, "Hide Help");
                }
                else
                {
                    help_glyphs.Add(SharedGraphics.m_texButtonStart, "Show Help");
                }
                help_glyphs.Add(SharedGraphics.m_texButtonBack, "Exit Freestyle");
            }
            help_glyphs.fButtonSize = 7f;
            help_glyphs.fHelpTextScale = 0.2f;
            help_glyphs.vStartPositionAdjustment = GLOBALS.vHelpGlyphOffsetMainMenu;

            HELPER.DrawHelpGlyphs(spriteBatch, help_glyphs, fAlphaAsFloat);
        }
        void DrawLogo(SpriteBatch spriteBatch)
        {

            Color fColor = Color.White;
            // Before the first press the logo stays fully opaque. After it, the logo fades with
            // the menu.
            if (m_bInitialButtonPressed)
            {
                fColor.A = GetAlphaAsByte();
            }
            spriteBatch.Begin();
            HELPER.DrawSprite(spriteBatch, SharedGraphics.m_Logo, GLOBALS.fLogoSize, GLOBALS.vLogoPosReal, 0, SpriteEffects.None, fColor);
            spriteBatch.End();
        }
        void DrawPressInitialButton(SpriteBatch spriteBatch)
        {
            // Shows the prompt for 30 frames out of every 60, which at 60 updates per second
            // blinks every half second.
            if ((m_iFrameCounter % 60) < 30)
            {
                Color fColor = Color.White;

                Vector2 fPosition = new Vector2(0, ((ScreenMath.m_vLogicalScreenDims.Y / 2.0f) * GLOBALS.fSafeAreaPercentage) - 5);
                spriteBatch.Begin();
                SharedFonts.DrawString(spriteBatch, eFonts.Miramonte_Bold, "Press Start", fPosition, fColor, GLOBALS.fStartTextSizeReal, eFontJustification.Center);
                spriteBatch.End();
            }
        }
        /// <summary>
        /// The scene is drawn only once DeferredInit has run, because m_SceneManagerDance is null
        /// before then. The speed bar is re-tagged every frame. The logo is drawn after the menu or
        /// overlay, and the fade to black last, so the fade covers everything while the screen
        /// transitions.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            if (m_InitializationState == InitializationState.Active)
            {
                m_SceneManagerDance.Draw(gameTime, ScreenManager.SpriteBatch);
            }
            TagSpeedMenuEntry();
            if (!m_bFreeStyle)
            {
                if (m_bInitialButtonPressed)
                {
                    base.Draw(gameTime);
                }
            }
            else
            {
                m_InfoOverlayManager.Draw(ScreenManager.SpriteBatch, gameTime);
                if (IsActive)
                {
                    DrawHelpGlyphs(ScreenManager.SpriteBatch, gameTime);
                }
            }
            DrawLogo(ScreenManager.SpriteBatch);
            if (!m_bInitialButtonPressed)
            {
                DrawPressInitialButton(ScreenManager.SpriteBatch);
            }
            if (TransitionPosition > 0)
            {
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
            }
        }
    }
}
