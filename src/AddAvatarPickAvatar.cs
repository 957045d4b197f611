/*
 * Lets the player browse randomly generated avatars in a three-slot carousel and pick the one in
 * the middle. The constructor builds the camera first, then fills every slot, then places the
 * avatars. The blank menu entry's SmallIncrease and SmallDecrease handlers do four things: shift
 * the frame array one slot, replace the avatar pushed in at the end with a new random one, swap
 * lighting and animation between the middle and its neighbour, and start a short slide that Update
 * plays out. Selecting hands the middle avatar to an AddAvatarChoices screen, while cancelling
 * reports -1 through MenuItemsChosen. Both restore the default auto-repeat frequency before
 * exiting.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
using CustomAvatarAnimation;


namespace GameStateManagement
{
    class AddAvatarPickAvatar : MenuScreen
    {
        #region Events, data types, & consts

        /// <summary>
        /// Cancelling raises this directly with a list holding only -1. Selecting copies its
        /// current handlers onto the AddAvatarChoices screen, which raises it later.
        /// </summary>
        public event EventHandler<NestedMenuChoiceEventArgs> MenuItemsChosen;

        /// <summary>
        /// Uninitialized is the zero value until InitAvatars sets Viewing. Transitioning means
        /// UpdateAndSetAvatarPositions is still adding a timed offset to each slot.
        /// </summary>
        enum eViewerState
        {
            Uninitialized = 0,
            Viewing,
            Transitioning
        };

        /// <summary>
        /// With 1 there are 3 slots, indices 0, 1 and 2, and slot 1 holds the chosen avatar. The
        /// handlers index the middle slot plus and minus one, so this must stay at least 1.
        /// </summary>
        readonly int ciNumAvatarsOnEachSide = 1;

        /// <summary>
        /// Slot i rests at X = 7 × (i − middle), which gives -7, 0 and 7. One slide also covers
        /// exactly this distance.
        /// </summary>
        readonly float cfAvatarSpacing = 7.0f;
        readonly Vector3 cvCenterAvatarPosition = Vector3.Zero;

        /// <summary>
        /// The camera sits 40 units from the origin along negative Z at the focus height and looks
        /// straight at the focus point.
        /// </summary>
        readonly Vector3 cvCameraPosition = new Vector3(0, GLOBALS.vDefaultCameraFocus.Y, -40);
        readonly Vector3 cvCameraInterest = GLOBALS.vDefaultCameraFocus;

        /// <summary>
        /// The middle avatar gets the brighter Chosen pair and its neighbours the dimmer Waiting
        /// pair; the handlers swap them as avatars change slots.
        /// </summary>
        readonly Color cAmbientColorChosen = new Color(0.75f, 0.75f, 0.75f);
        readonly Color cAmbientColorWaiting = new Color(0.2f, 0.2f, 0.2f);
        readonly Color cDirectionalColorChosen = new Color(0.4f, 0.4f, 0.4f);
        readonly Color cDirectionalColorWaiting = new Color(0.2f, 0.2f, 0.2f);
        
        readonly Vector3 cvLightDirection = new Vector3(-0.5f, -0.6123f, -0.7f);

        readonly float cfFOV = 20.0f;
        readonly float cfAvatarSize = 6.0f;
        /// <summary>
        /// Length of one slide; the slide fraction is elapsed milliseconds divided by this, so 50
        /// ms in gives 0.5.
        /// </summary>
        readonly int ciTransitionTimeMS = 100;
        /// <summary>
        /// Applied to the ScreenManager on the first active Update; meSelected and BailOut put back
        /// the global default on the way out.
        /// </summary>
        readonly int ciAutoRepeatFrequency = 60;

        #endregion

        #region Site Vars
        eViewerState m_ViewerState;
        List<int> m_PreviousChoices;

        int m_iMaxAvailableAvatars;

        string m_szTitle;

        int m_iTotalAvatarSlots;
        /// <summary>
        /// Index of the chosen avatar, equal to ciNumAvatarsOnEachSide so that many slots lie on
        /// each side of it.
        /// </summary>
        int m_iMiddleSlot;
        /// <summary>
        /// Holds the avatar for each slot, parallel to m_vAvatarPositions, which holds each slot's
        /// resting position; UpdateAndSetAvatarPositions asserts the two lengths match.
        /// </summary>
        AvatarFrame[] m_AvatarFrame;
        Vector3[] m_vAvatarPositions;
        Camera m_Camera;
        /// <summary>
        /// False until the first Update in which the screen is active; that Update sets the
        /// auto-repeat frequency once.
        /// </summary>
        bool bDeferredInit = false;
        /// <summary>
        /// -1 after an increase and +1 after a decrease. It sets the sign of the remaining slide
        /// offset, so avatars start where they stood before the shift.
        /// </summary>
        int m_iTransitionDirection;
        Timer m_TransitionTimer = new Timer();

        #endregion

        #region Initialization

        /// <summary>
        /// Stores the pass-through values for meSelected, adds one blank menu entry and builds the
        /// carousel. InitCamera must come before InitAvatars because each new frame is handed
        /// m_Camera.
        /// </summary>
        public AddAvatarPickAvatar(string p_szTitle, List<int> PreviousChoices, int iMaxAvailableAvatars)
            : base(p_szTitle, GLOBALS.fMenuDefaultTitleScale, GLOBALS.fAddAvatarMenuScaleReal, GLOBALS.DefaultFontJustification)
        {
            cvLightDirection.Normalize();

            m_iTotalAvatarSlots = 1 + ciNumAvatarsOnEachSide * 2;
            m_iMiddleSlot = ciNumAvatarsOnEachSide;
            m_AvatarFrame = new AvatarFrame[m_iTotalAvatarSlots];
            m_vAvatarPositions = new Vector3[m_iTotalAvatarSlots];

            m_iMaxAvailableAvatars = iMaxAvailableAvatars;
            m_PreviousChoices = PreviousChoices;
            m_szTitle = p_szTitle;
            // Create our menu entries.

            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);

            // The only entry has blank text; it exists to carry the Selected, SmallIncrease and
            // SmallDecrease handlers wired in AddMenuEntry.
            AddMenuEntry("", "");

            InitCamera();
            InitAvatars();

        }

        private void InitCamera()
        {
            float fAspectRatio = GLOBALS.GraphicsDevice.DisplayMode.AspectRatio;
            m_Camera = new Camera(cvCameraPosition, cvCameraInterest, cfFOV, fAspectRatio, GLOBALS.m_fDefaultClipPlaneNear, GLOBALS.m_fDefaultClipPlaneFar);
        }

        /// <summary>
        /// Computes each slot's resting X from its distance to the middle, with Y and Z taken from
        /// cvCenterAvatarPosition. With 3 slots this gives -7, 0 and 7.
        /// </summary>
        private void UpdateRootPositionsForAllSlots()
        {
            for (int i = 0; i < m_AvatarFrame.Length; i++)
            {
                int iSlotPositionOffset = i - m_iMiddleSlot;
                m_vAvatarPositions[i] = cvCenterAvatarPosition;
                m_vAvatarPositions[i].X = cfAvatarSpacing * iSlotPositionOffset;
            }
        }

        /// <summary>
        /// Moves every frame to its resting position plus any remaining slide offset, direction ×
        /// spacing × (1 − elapsed/100 ms). For example, 25 ms after an increase each avatar is at
        /// its slot X − 5.25. Every slot must already hold a frame.
        /// </summary>
        private void UpdateAndSetAvatarPositions()
        {
            Debug.Assert(m_AvatarFrame.Length == m_vAvatarPositions.Length, "m_avatar.Length (" + m_AvatarFrame.Length + ") != m_vAvatarPositions.Length (" + m_vAvatarPositions.Length + ") ");

            float fTransitionRatio = 1.0f;
            if (m_ViewerState == eViewerState.Transitioning)
            {
                fTransitionRatio = (float)m_TransitionTimer.GetElapsedMS() / (float)ciTransitionTimeMS;

                // Clamping also ends the transition, so Viewing is entered on the first call after
                // the timer passes the slide length, and later calls skip the timer.
                if (fTransitionRatio >= 1.0f)
                {
                    m_ViewerState = eViewerState.Viewing;
                    fTransitionRatio = 1.0f;
                }
            }

            float fAdjustment = 1.0f - fTransitionRatio;

            for (int i = 0; i < m_AvatarFrame.Length; i++)
            {
                Vector3 vOriginalPos = m_vAvatarPositions[i];
                vOriginalPos.X += m_iTransitionDirection * cfAvatarSpacing * fAdjustment;
                AvatarPosition avPos = new AvatarPosition(vOriginalPos, GLOBALS.fAvatarScale);
                m_AvatarFrame[i].SetPosition(avPos);
            }

        }

        /// <summary>
        /// Builds a random avatar for one slot with lighting and animation matching its role: happy
        /// and brightly lit in the middle, standing and dim elsewhere. Position is not set here, so
        /// callers run UpdateAndSetAvatarPositions afterwards.
        /// </summary>
        private void CreateNewAvatarAtSlot(int iPosition)
        {

            Microsoft.Xna.Framework.GamerServices.AvatarAnimationPreset animSetting;
            Color ambColor;
            Color dirColor;

            if (iPosition == m_iMiddleSlot)
            {
                animSetting = HELPER.GetRandomHappyAnimation();
                ambColor = cAmbientColorChosen;
                dirColor = cDirectionalColorChosen;
            }
            else
            {
                animSetting = HELPER.GetRandomStandAnimation();
                ambColor = cAmbientColorWaiting;
                dirColor = cDirectionalColorWaiting;
            }
            m_AvatarFrame[iPosition] = new AvatarFrame(HELPAVATAR.GetRandomAvatarAndOwner(), true, new GenericAnimation(animSetting, true), new GenericAnimation(animSetting, true));
            m_AvatarFrame[iPosition].AmbientLightColor = ambColor.ToVector3();
            m_AvatarFrame[iPosition].LightColor = dirColor.ToVector3();
            m_AvatarFrame[iPosition].LightDirection = cvLightDirection;
            m_AvatarFrame[iPosition].StartIdleAnimation();
            m_AvatarFrame[iPosition].UpdateCamera(m_Camera);
        }

        /// <summary>
        /// Every slot is filled before positions are applied, since UpdateAndSetAvatarPositions
        /// calls into each frame. Setting Viewing first makes this first placement use no slide
        /// offset.
        /// </summary>
        private void InitAvatars()
        {
            for (int i = 0; i < m_AvatarFrame.Length; i++)
            {
                CreateNewAvatarAtSlot(i);
            }

            m_ViewerState = eViewerState.Viewing;

            UpdateRootPositionsForAllSlots();
            UpdateAndSetAvatarPositions();
        }

        public void SetMenuText()
        {
        }


        /// <summary>
        /// Helper method adds a new menu entry and hooks up the necessary event handlers.
        /// </summary>
        private void AddMenuEntry(string szText, string szHelpText, object tag)
        {
            MenuEntry menuEntry = new MenuEntry(szText);
            menuEntry.HelpText = szHelpText;
            menuEntry.Selected += meSelected;
            menuEntry.SmallIncrease += meSmallIncrease;
            menuEntry.SmallDecrease += meSmallDecrease;
            menuEntry.Tag = tag;
            MenuEntries.Add(menuEntry);
        }

        /// <summary>
        /// Restarting the timer means a press during a slide starts the new slide from a full
        /// spacing away rather than continuing the old one.
        /// </summary>
        private void StartTransition( int iDirection)
        {
            m_TransitionTimer.Start();
            m_iTransitionDirection = iDirection;
            m_ViewerState = eViewerState.Transitioning;
        }

        private void AddMenuEntry(string szText, string szHelpText)
        {
            AddMenuEntry(szText, szHelpText, null);
        }

        #endregion

        #region Event Handlers
        /// <summary>
        /// Event handler for when we move to the next avatar.
        /// </summary>
        void meSmallIncrease(object sender, PlayerIndexEventArgs e)
        {
            // Walks down from the end so each frame is copied before its slot is overwritten. The
            // last slot's frame is dropped, and slot 0 briefly shares slot 1's frame until
            // CreateNewAvatarAtSlot(0) replaces it.
            for (int i = m_AvatarFrame.Length - 1; i > 0; i--)
            {
                m_AvatarFrame[i] = m_AvatarFrame[i - 1];
            }

            // The frame that moved in from the left becomes the chosen one, with a new random
            // happy idle animation and the brighter lighting.
            m_AvatarFrame[m_iMiddleSlot].SetIdleAnimation(true, true, new GenericAnimation(HELPER.GetRandomHappyAnimation(), true));
            m_AvatarFrame[m_iMiddleSlot].StartIdleAnimation();
            m_AvatarFrame[m_iMiddleSlot].AmbientLightColor = cAmbientColorChosen.ToVector3();
            m_AvatarFrame[m_iMiddleSlot].LightColor = cDirectionalColorChosen.ToVector3();

            // The previously chosen frame, now one slot to the right, goes back to a standing
            // animation and dim lighting.
            m_AvatarFrame[m_iMiddleSlot + 1].SetIdleAnimation(true, true, new GenericAnimation(HELPER.GetRandomStandAnimation(), true));
            m_AvatarFrame[m_iMiddleSlot + 1].StartIdleAnimation();
            m_AvatarFrame[m_iMiddleSlot + 1].AmbientLightColor = cAmbientColorWaiting.ToVector3();
            m_AvatarFrame[m_iMiddleSlot + 1].LightColor = cDirectionalColorWaiting.ToVector3();

            CreateNewAvatarAtSlot(0);

            UpdateRootPositionsForAllSlots();

            // The transition must start before placement so this frame already shows the avatars
            // one spacing to the left, where they stood before the shift. Placing them first would
            // flash them at their new slots for a frame.
            StartTransition(-1);

            UpdateAndSetAvatarPositions();

        }
        /// <summary>
        /// Mirrors meSmallIncrease: frames shift toward lower indices and slot 0's frame is
        /// dropped. A new avatar then fills the last slot, and the slide runs with direction +1.
        /// </summary>
        void meSmallDecrease(object sender, PlayerIndexEventArgs e)
        {
            for (int i = 0; i < m_AvatarFrame.Length - 1; i++)
            {
                m_AvatarFrame[i] = m_AvatarFrame[i + 1];
            }

            m_AvatarFrame[m_iMiddleSlot].SetIdleAnimation(true, true, new GenericAnimation(HELPER.GetRandomHappyAnimation(), true));
            m_AvatarFrame[m_iMiddleSlot].StartIdleAnimation();
            m_AvatarFrame[m_iMiddleSlot].AmbientLightColor = cAmbientColorChosen.ToVector3();
            m_AvatarFrame[m_iMiddleSlot].LightColor = cDirectionalColorChosen.ToVector3();

            m_AvatarFrame[m_iMiddleSlot - 1].SetIdleAnimation(true, true, new GenericAnimation(HELPER.GetRandomStandAnimation(), true));
            m_AvatarFrame[m_iMiddleSlot - 1].StartIdleAnimation();
            m_AvatarFrame[m_iMiddleSlot - 1].AmbientLightColor = cAmbientColorWaiting.ToVector3();
            m_AvatarFrame[m_iMiddleSlot - 1].LightColor = cDirectionalColorWaiting.ToVector3();

            CreateNewAvatarAtSlot(m_AvatarFrame.Length - 1);

            UpdateRootPositionsForAllSlots();

            StartTransition(1);

            UpdateAndSetAvatarPositions();

        }
        
        /// <summary>
        /// Event handler for when a menu entry is selected.
        /// </summary>
        void meSelected(object sender, PlayerIndexEventArgs e)
        {
            // The chosen avatar's description goes to the dance-choice screen, along with the
            // values given to this screen's constructor.
            AvatarDescription avatarD = m_AvatarFrame[m_iMiddleSlot].AvatarDescription;
            AddAvatarChoices addAvatarChoices = new AddAvatarChoices("Choose Avatar Dance", m_PreviousChoices, avatarD, m_iMaxAvailableAvatars);
            // Adds the handlers subscribed to this screen at this moment; any handlers added to
            // this screen later are not forwarded.
            addAvatarChoices.MenuItemsChosen += this.MenuItemsChosen;
            this.ScreenManager.AddScreen(addAvatarChoices, null);

            // Make sure the correct autorepeat frequency is being used
            this.ScreenManager.SetAutoRepeatFrequency(GLOBALS.iDefaultAutoRepeatFrequency);

            ExitScreen();
        }
        #endregion

        #region MenuScreen Overrides

        public override void LoadContent()
        {
        }

        /// <summary>
        /// Reports cancellation as a one-element list holding -1, tagged PlayerIndex.Four rather
        /// than the player who pressed. It then restores the default auto-repeat and exits.
        /// </summary>
        private void BailOut()
        {
            // Bail out, ignoring changes
            List<int> chosenSongIndices = new List<int>();
            chosenSongIndices.Add(-1);
            NestedMenuChoiceEventArgs args = new NestedMenuChoiceEventArgs(PlayerIndex.Four, chosenSongIndices);
            MenuItemsChosen(this, args);

            // Make sure the correct autorepeat frequency is being used
            this.ScreenManager.SetAutoRepeatFrequency(GLOBALS.iDefaultAutoRepeatFrequency);

            ExitScreen();
        }


        /// <summary>
        /// Responds to user input, changing the selected entry and accepting
        /// or cancelling the menu.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            // For input tests we pass in our ControllingPlayer, which may
            // either be null (to accept input from any player) or a specific index.
            // If we pass a null controlling player, the InputState helper returns to
            // us which player actually provided the input. We pass that through to
            // OnSelectEntry and OnCancel, so they can tell which player triggered them.
            if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                this.BailOut();
            }

            // Check for New Button Presses
            if (input.IsNewButtonPress(Buttons.Y, this.ControllingPlayer, out playerIndex))
            {
                // Y opens the info screen with a single Back glyph, and base.HandleInput is not
                // called in that frame.
                HELPGLYPHS helpGlyphs = new HELPGLYPHS();
                helpGlyphs.Add(SharedGraphics.m_texButtonB, "Back");
                helpGlyphs.fButtonSize = 7.0f;
                helpGlyphs.fHelpTextScale = 0.2f;

                DisplayXMLScreen screen = new DisplayXMLScreen("Content/XML/InfoScreen.XML");
                screen.SetHelpGlyphs(helpGlyphs);
                this.ScreenManager.AddScreen(screen, this.ControllingPlayer);
            }
            else
            {
                base.HandleInput(input);
            }

        }

        #region Update & Draw

        /// <summary>
        /// Updates the avatar positions during transitions and animates the avatars.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Runs first so IsActive reflects this frame; an inactive screen neither slides nor
            // animates its avatars.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (IsActive == false)
            {
                return;
            }

            if (bDeferredInit == false)
            {
                this.ScreenManager.SetAutoRepeatFrequency(ciAutoRepeatFrequency);
                bDeferredInit = true;
            }

            UpdateAndSetAvatarPositions();

            foreach (AvatarFrame avatar in m_AvatarFrame)
            {
                avatar.Update(gameTime);
            }
        }


        public override void DrawHelpGlyphs(SpriteBatch spriteBatch, GameTime gameTime)
        {
            #region Display up to three help glyphs

            // Turn this off when the list is fading out
            if (m_MenuVisibilityState.GetState() == MenuVisibilityState.Invisible)
            {
                return;
            }


            HELPGLYPHS helpGlyphs = new HELPGLYPHS();

            helpGlyphs.Add(SharedGraphics.m_texButtonA, "Select");
            helpGlyphs.Add(SharedGraphics.m_texButtonB, "Cancel");
            helpGlyphs.Add(SharedGraphics.m_texButtonY, "Info");


            helpGlyphs.fButtonSize = 7.0f;
            helpGlyphs.fHelpTextScale = 0.2f;

            HELPER.DrawHelpGlyphs(spriteBatch, helpGlyphs, this.GetAlphaAsFloat());

            #endregion
        }

        public override void Draw(GameTime gameTime)
        {
            // At a TransitionAlpha of 255 the fade value is 170. base.Draw runs after the avatars,
            // so whatever it draws is layered over them.
            this.ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);
            if (IsActive)
            {
                foreach (AvatarFrame avatar in m_AvatarFrame)
                {
                    avatar.Draw(this.ScreenManager.SpriteBatch);
                }
            }
            base.Draw(gameTime);
        }
        #endregion 
        #endregion
    }
}
