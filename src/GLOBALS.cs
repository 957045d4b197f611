/*
 * Holds the game's shared state and tuning values in static fields, grouped by topic. The readonly
 * fields are fixed. The rest change at run time, either as references to shared objects or as
 * values such as the avatar count. Reference fields start null and the scale fields ending in Real
 * start at 0. Readers therefore depend on these being assigned first; for example,
 * AddAvatarChoices uses fAddAvatarMenuScaleReal and SharedFullAnimations.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

namespace GameStateManagement
{
    /// <summary>
    /// The game's shared settings, tuning values and the objects every screen reaches.
    /// </summary>
    static class GLOBALS
    {
        #region Game objects

        /// <summary>
        /// Null until assigned.
        /// </summary>
        public static Game Game;
        public static GraphicsDevice GraphicsDevice;
        public static ContentManager ContentManager;
        public static StorageDevice StorageDevice;
        public static SharedGraphics SharedGraphics;
        /// <summary>
        /// Both fields have the same type, and AvatarWrapperCustom picks between them by
        /// AnimationCategory.
        /// </summary>
        public static SharedAnimations SharedFullAnimations;
        public static SharedAnimations SharedShortAnimations;
        public static OPTIONS Options;
        public static TESTSETTINGSMANAGER TestSettingsManager;
        public static TESTSETTINGSMANAGER.PARAMS TestParams;
        public static TestExecutorComponent TestExecutorComponent;
        public static DebugMsgListComponent g_DebugScreenTextComponent;
        public static ErrorComponent g_ErrorComponent;
        public static bool bGameEnded = false;
        public static int iLogLevel = 0;

        #endregion

        #region Names and files

        public static readonly string szGameName = "Avatar Boogie 2";
        public static readonly string szOptionsMenuName = "Settings";
        public static readonly string szLightingMenuName = "Lighting";
        public static readonly string szRandomAvatarName = "Random Avatar";
        public static readonly string szRealNameForDefault = "Dance Floor";
        /// <summary>
        /// Built by concatenating szGameName, so a change to the name also changes this message.
        /// </summary>
        public static readonly string szGuideWarning = "Music is playing from the Xbox 360 Guide.\nStop it there to choose music in " + szGameName + ".";
        public static readonly string szAllLettersAndDigits = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
        public static readonly string szOptionsFileName = "Options.dat";
        public static readonly int iOptionsVersion = 1;
        public static readonly string szFullAnimationContentRootPath = "Animations/Full";
        public static readonly string szShortAnimationContentRootPath = "Animations/Short";
        public static readonly string szDanceFloorScenePath = "Content/Scenes/";
        /// <summary>
        /// Two scene file names. szChangeToColor names the second of them.
        /// </summary>
        public static readonly string[] szDanceFloors = { "Studio.xml", "Probe.xml" };
        public static readonly string[] szChangeToColor = { "Probe.xml" };
        public static readonly string[] szCameraControlTypes = { "Manual Orbit", "Auto-Orbit", "Free Roam" };
        /// <summary>
        /// Nine names: center first, then the four diagonals, then the four straight directions.
        /// </summary>
        public static readonly string[] szStickPosNames = { "Center", "Up Left", "Up Right", "Down Left", "Down Right", "Up", "Down", "Left", "Right" };

        #endregion

        #region Screen, menus and fonts

        /// <summary>
        /// Two back-buffer sizes: 1280 by 720 is 16:9, and 640 by 480 is 4:3.
        /// </summary>
        public static readonly int iHighResBBWidth = 1280;
        public static readonly int iHighResBBHeight = 720;
        public static readonly int iLowResBBWidth = 640;
        public static readonly int iLowResBBHeight = 480;
        public static float fLogicalScreenHeight = 112.5f;
        /// <summary>
        /// As a fraction, 0.9 of 1280 by 720 is 1152 by 648.
        /// </summary>
        public static readonly float fSafeAreaPercentage = 0.9f;

        public static readonly eFontJustification DefaultFontJustification = eFontJustification.Left;
        public static readonly float fMainDanceMenuTitleScale = 0.6f;
        public static readonly float fMenuDefaultTitleScale = 0.6f;
        public static readonly float fMenuScaleAddForSelected = 0.05f;
        public static readonly float fMessageBoxScale = 0.4f;
        public static readonly int iDefaultScrollWindowSize = 12;
        public static readonly int iCustomMusicChoicesScrollWindowSize = 10;
        public static readonly int iDefaultAutoRepeatFrequency = 150;

        /// <summary>
        /// Each pair gives a high-resolution and a low-resolution value. In every scale pair the
        /// low-resolution value is the larger one.
        /// </summary>
        public static readonly float fMainDanceMenuScaleHiRes = 0.3f, fMainDanceMenuScaleLoRes = 0.4f;
        public static readonly float fHelpTextSizeHiRes = 0.25f, fHelpTextSizeLoRes = 0.3f;
        public static readonly float fDanceChoicesMenuScaleHiRes = 0.3f, fDanceChoicesMenuScaleLoRes = 0.4f;
        public static readonly float fAddAvatarMenuScaleHiRes = 0.3f, fAddAvatarMenuScaleLoRes = 0.4f;
        public static readonly float fPopupChoicesMenuScaleHiRes = 0.3f, fPopupChoicesMenuScaleLoRes = 0.4f;
        public static readonly float fSettingsMenuScaleHiRes = 0.3f, fSettingsMenuScaleLoRes = 0.4f;
        public static readonly float fBrowseMusicScaleHiRes = 0.3f, fBrowseMusicScaleLoRes = 0.4f;
        public static readonly float fOverlayTextSizeHiRes = 0.2f, fOverlayTextSizeLoRes = 0.25f;
        public static readonly float fStartTextSizeHiRes = 0.5f, fStartTextSizeLoRes = 0.6f;
        public static readonly Vector2 vLogoPosHiRes = new Vector2(0f, -30f), vLogoPosLoRes = new Vector2(0f, -25f);
        /// <summary>
        /// These have no initializer, so each is 0 until assigned. AddAvatarChoices passes
        /// fAddAvatarMenuScaleReal as its menu scale.
        /// </summary>
        public static float fMainDanceMenuScaleReal, fHelpTextSizeReal, fDanceChoicesMenuScaleReal, fAddAvatarMenuScaleReal,
                            fPopupChoicesMenuScaleReal, fSettingsMenuScaleReal, fBrowseMusicScaleReal, fOverlayTextSizeReal, fStartTextSizeReal;
        public static Vector2 vLogoPosReal;
        public static readonly float fLogoSize = 90f;

        public static readonly Vector2 vMenuShadowOffset = new Vector2(0.4f, 0.4f);
        public static readonly Vector2 vHelpGlyphOffsetMainMenu = Vector2.Zero;
        public static readonly Vector2 vSpeedBarSize = new Vector2(30f, 3f);
        public static readonly Color cSpeedBarBackground = new Color(64, 64, 64);

        public static readonly eFonts FontMainMenuTitle = eFonts.Pescadero_Bold;
        public static readonly eFonts FontMenuEntryText = eFonts.Miramonte_Bold;
        public static readonly eFonts FontMenuEntryHelpText = eFonts.Miramonte_Bold;
        public static readonly eFonts FontHelpGlyphs = eFonts.Miramonte_Bold;
        public static readonly eFonts FontMessageBoxScreen = eFonts.Miramonte_Bold;
        public static readonly eFonts FontErrorNotSignedIn = eFonts.Miramonte_Bold;
        public static readonly eFonts FontCredits = eFonts.Miramonte_Bold;
        public static readonly eFonts FontCustomMusicHelp = eFonts.Miramonte_Bold;
        public static readonly eFonts FontLoadingScreen = eFonts.Pescadero_Bold;
        public static readonly eFonts FontDebugErrorText = eFonts.Gamefont;
        public static readonly eFonts FontAvatarDebugInfo = eFonts.Gamefont;
        public static readonly Color FontColorMenuEntrySelected = Color.Yellow;
        public static readonly Color FontColorMenuEntryUnselected = Color.White;
        public static readonly Color FontMenuEntryHelpTextColor = Color.White;
        public static readonly Color FontCreditsColor = Color.White;
        public static readonly Color FontLoadingScreenColor = Color.White;
        public static readonly Color FontAvatarDebugInfoColor = Color.Yellow;
        public static readonly Color XMLScreenColor = Color.White;

        // Photograph backgrounds: the dance floor, or a plain color to key out
        public enum PictureMode
        {
            Default,
            Black,
            White,
            Red,
            Green,
            Blue,
            Yellow,
            Purple,
            Gray,
        }
        /// <summary>
        /// Indexed by PictureMode, with nine colors for nine modes. Default maps to black, the same
        /// as Black.
        /// </summary>
        public static readonly Color[] PictureModeColors = { Color.Black, Color.Black, Color.White, Color.Red, Color.Green, Color.Blue, Color.Yellow, Color.Purple, Color.Gray };

        #endregion

        #region Input and threads

        public static readonly float fDeadZone = 0.25f;
        public static readonly int iMainThreadProcessorAffinity = 1;
        public static readonly int iMediaThreadAffinity = 4;
        public static readonly bool bAllowedThreads = false;

        #endregion

        #region Camera

        /// <summary>
        /// Math.PI as a float.
        /// </summary>
        public static readonly float M_PI = (float)Math.PI;
        /// <summary>
        /// Both initial interests reuse this point, so moving it moves both.
        /// </summary>
        public static readonly Vector3 vDefaultCameraFocus = new Vector3(0f, 4f, 0f);
        /// <summary>
        /// The initial positions sit behind the focus on negative Z. The default is 35 units back
        /// and 6 units above the focus, and the freestyle one is 25 back and 4 above.
        /// </summary>
        public static readonly Vector3 InitialCameraPosition = new Vector3(0f, 10f, -35f);
        public static readonly Vector3 InitialCameraInterest = vDefaultCameraFocus;
        public static readonly Vector3 InitialCameraPositionFreestyle = new Vector3(0f, 8f, -25f);
        public static readonly Vector3 InitialCameraInterestFreestyle = vDefaultCameraFocus;
        /// <summary>
        /// Together these bound a range of 10 to 60 units.
        /// </summary>
        public static readonly float fClosestDistanceToAvatar = 10f;
        public static readonly float fFurthestDistanceToAvatar = 60f;
        public static readonly float fLowestCameraY = 1f;
        public static readonly float fLowestCameraAngle = 0.1f;
        /// <summary>
        /// A near plane of 1 and a far plane of 1000 give a depth range of 1000 to 1.
        /// </summary>
        public static readonly float m_fDefaultClipPlaneNear = 1f;
        public static readonly float m_fDefaultClipPlaneFar = 1000f;
        public static readonly float m_fPanRightScaleFactor = 1f;
        public static readonly int iFieldOfViewMin = 20;
        public static readonly int iFieldOfViewMax = 70;

        #endregion

        #region Avatars and dancing

        /// <summary>
        /// Bones per frame. AnimationTrackEntry.SampleKeyframes reads keyframes as frames of this
        /// many, so 710 keyframes make 10 frames. Bone b of frame f sits at index f * 71 + b.
        /// </summary>
        public static readonly int iAssumedBones = 71;
        public static readonly float fAvatarScale = 4f;
        public static readonly Vector3 vStandingAvatarOffset = Vector3.Zero;
        public static readonly float fAvatarBubbleRadius = 6f;
        public static readonly float fAvatarBubbleRadiusPackedInBack = 4f;
        public static readonly float fPlayerAvatarBubble = 4f;
        public static readonly float fAvatarArenaWidth = 40f;
        public static readonly float fFollowModeFront = 6f;
        public static readonly float fFollowModeBack = 20f;
        /// <summary>
        /// An initial 4 stays under the cap of 10, which leaves room for 6 more.
        /// </summary>
        public static readonly int iInitialAvatarsToAdd = 4;
        public static readonly int iMaxAvatarsOnScreen = 10;
        /// <summary>
        /// Unlike the cap above, this changes at run time. It starts at 1.
        /// </summary>
        public static int iNumberOfAvatarsOnScreen = 1;
        /// <summary>
        /// All three start at 0 and change at run time.
        /// </summary>
        public static int iLastAvatarAddChoice = 0;
        public static int iLastAvatarAddDanceChoice = 0;
        public static int iLastAvatarCountChoice = 0;
        public static readonly int iQueueSize = 120;
        public static readonly int iMinDepth = 10;
        /// <summary>
        /// Fade lengths in milliseconds. Given 200 ms, a ramp like AnimationTrackEntry's reaches
        /// 0.5 after 100 ms.
        /// </summary>
        public static readonly float fCrossFadeMS = 300f;
        public static readonly float fFadeInMS = 200f;
        public static readonly float fFadeOutMS = 200f;

        /// <summary>
        /// Eleven canned speeds from -100 to 200. Index 7, which is both the default and the trial
        /// cap, is 100.
        /// </summary>
        public static readonly int[] iDanceSpeedsCannedMusic = { -100, -50, -25, 0, 25, 50, 75, 100, 125, 150, 200 };
        public static readonly int iDefaultDanceSpeedCannedIndex = 7;
        public static readonly int iMaxTrialDanceSpeedCannedIndex = 7;
        /// <summary>
        /// Custom speed runs from 0 to 200 in steps of 5, which gives 41 settings. 100 is both the
        /// default and the trial cap.
        /// </summary>
        public static readonly int iDefaultDanceSpeedCustom = 100;
        public static readonly int iMinDanceSpeedCustom = 0;
        public static readonly int iMaxDanceSpeedCustom = 200;
        public static readonly int iMaxTrialDanceSpeedCustom = 100;
        public static readonly int iCustomDanceSpeedGranularity = 5;
        public static readonly int iNumTrialSongs = 2;

        #endregion

        #region Music and lighting

        public static readonly float fMediaPlayerVolume = 0.8f;
        /// <summary>
        /// Volume thresholds lie in 0 to 100, with defaults of 30 for high and 10 for low.
        /// </summary>
        public static readonly int iVolumeThreshholdMin = 0;
        public static readonly int iVolumeThreshholdMax = 100;
        public static readonly int iVolumeThreshholdHighDefault = 30;
        public static readonly int iVolumeThreshholdLowDefault = 10;
        /// <summary>
        /// Lighting speed runs from 1 to 10 and is capped at 5 for trial. Intensity runs from 10 to
        /// 100.
        /// </summary>
        public static readonly int iMinLightingSpeed = 1;
        public static readonly int iMaxLightingSpeed = 10;
        public static readonly int iMaxTrialLightingSpeed = 5;
        public static readonly int iMinLightingIntensity = 10;
        public static readonly int iMaxLightingIntensity = 100;

        #endregion
    }
}
