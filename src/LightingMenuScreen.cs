/*
 * Shows a settings menu that edits the global lighting options in place: style, speed, intensity
 * and color, plus a reset to defaults. Left and right input steps each value by one, whatever the
 * input size. Style and color wrap around their enums, while speed and intensity clamp at global
 * limits. Speed, intensity and color entries appear only when the style is not Normal, so any
 * change of style rebuilds the entry list. Options are loaded when the screen loads and saved when
 * it unloads, and unloading also raises MenuItemChosen.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameStateManagement {
    class LightingMenuScreen : MenuScreen {
        MenuEntry meStyle, meSpeed, meIntensity, meColor, meResetToDefaults;
        /// <summary>
        /// Raised from UnloadContent with a null sender and null arguments, so handlers cannot rely
        /// on either.
        /// </summary>
        public event EventHandler MenuItemChosen;

        /// <summary>
        /// Small, large and huge inputs all route to the same handler, so every step is exactly
        /// one. Only Style and Color also respond to Selected. Reset responds only to Selected, and
        /// Speed and Intensity have no Selected handler.
        /// </summary>
        public LightingMenuScreen()
            : base(GLOBALS.szLightingMenuName, GLOBALS.fMenuDefaultTitleScale, GLOBALS.fSettingsMenuScaleReal, GLOBALS.DefaultFontJustification) {
            this.meStyle = new MenuEntry(string.Empty);
            this.meSpeed = new MenuEntry(string.Empty);
            this.meIntensity = new MenuEntry(string.Empty);
            this.meColor = new MenuEntry(string.Empty);
            this.meResetToDefaults = new MenuEntry(string.Empty);
            // Intensity gets no help text here because SetMenuEntryText chooses it from the
            // current style.
            this.meStyle.HelpText = "Choose among light patterns";
            this.meSpeed.HelpText = "How quickly the lighting changes";
            this.meColor.HelpText = "Colored or white lighting";
            this.meResetToDefaults.HelpText = "Reset to normal lighting conditions";
            this.SetMenuEntryText();
            this.meStyle.Selected += new EventHandler<PlayerIndexEventArgs>(this.meStyleSmallIncrease);
            this.meStyle.SmallIncrease += new EventHandler<PlayerIndexEventArgs>(this.meStyleSmallIncrease);
            this.meStyle.LargeIncrease += new EventHandler<PlayerIndexEventArgs>(this.meStyleSmallIncrease);
            this.meStyle.HugeIncrease += new EventHandler<PlayerIndexEventArgs>(this.meStyleSmallIncrease);
            this.meStyle.SmallDecrease += new EventHandler<PlayerIndexEventArgs>(this.meStyleSmallDecrease);
            this.meStyle.LargeDecrease += new EventHandler<PlayerIndexEventArgs>(this.meStyleSmallDecrease);
            this.meStyle.HugeDecrease += new EventHandler<PlayerIndexEventArgs>(this.meStyleSmallDecrease);
            this.meSpeed.SmallIncrease += new EventHandler<PlayerIndexEventArgs>(this.meSpeedSmallIncrease);
            this.meSpeed.LargeIncrease += new EventHandler<PlayerIndexEventArgs>(this.meSpeedSmallIncrease);
            this.meSpeed.HugeIncrease += new EventHandler<PlayerIndexEventArgs>(this.meSpeedSmallIncrease);
            this.meSpeed.SmallDecrease += new EventHandler<PlayerIndexEventArgs>(this.meSpeedSmallDecrease);
            this.meSpeed.LargeDecrease += new EventHandler<PlayerIndexEventArgs>(this.meSpeedSmallDecrease);
            this.meSpeed.HugeDecrease += new EventHandler<PlayerIndexEventArgs>(this.meSpeedSmallDecrease);
            this.meIntensity.SmallIncrease += new EventHandler<PlayerIndexEventArgs>(this.meIntensitySmallIncrease);
            this.meIntensity.LargeIncrease += new EventHandler<PlayerIndexEventArgs>(this.meIntensitySmallIncrease);
            this.meIntensity.HugeIncrease += new EventHandler<PlayerIndexEventArgs>(this.meIntensitySmallIncrease);
            this.meIntensity.SmallDecrease += new EventHandler<PlayerIndexEventArgs>(this.meIntensitySmallDecrease);
            this.meIntensity.LargeDecrease += new EventHandler<PlayerIndexEventArgs>(this.meIntensitySmallDecrease);
            this.meIntensity.HugeDecrease += new EventHandler<PlayerIndexEventArgs>(this.meIntensitySmallDecrease);
            this.meColor.Selected += new EventHandler<PlayerIndexEventArgs>(this.meColorSmallIncrease);
            this.meColor.SmallIncrease += new EventHandler<PlayerIndexEventArgs>(this.meColorSmallIncrease);
            this.meColor.LargeIncrease += new EventHandler<PlayerIndexEventArgs>(this.meColorSmallIncrease);
            this.meColor.HugeIncrease += new EventHandler<PlayerIndexEventArgs>(this.meColorSmallIncrease);
            this.meColor.SmallDecrease += new EventHandler<PlayerIndexEventArgs>(this.meColorSmallDecrease);
            this.meColor.LargeDecrease += new EventHandler<PlayerIndexEventArgs>(this.meColorSmallDecrease);
            this.meColor.HugeDecrease += new EventHandler<PlayerIndexEventArgs>(this.meColorSmallDecrease);
            this.meResetToDefaults.Selected += new EventHandler<PlayerIndexEventArgs>(this.meResetToDefaultsSelected);
            this.InitMenu();
        }

        /// <summary>
        /// Rebuilds the visible entries from the current style, so it must run after every style
        /// change, including a reset.
        /// </summary>
        private void InitMenu() {
            MenuEntries.Clear();
            
            MenuEntries.Add(this.meStyle);

            // With Normal style only Style and Reset are listed; any other style lists all five
            // entries.
            if (GLOBALS.Options.lightingDesc.LightingStyle != eLightingStyle.Normal) {
                MenuEntries.Add(this.meSpeed);
                MenuEntries.Add(this.meIntensity);
                MenuEntries.Add(this.meColor);
            }

            MenuEntries.Add(this.meResetToDefaults);

            this.SetMenuEntryText();
            // The list length switches between two and five entries, so the highlight is moved
            // back to Style rather than kept at an index that may no longer match.
            this.selectedEntry = 0;
        }

        /// <summary>
        /// Reads the live global lighting options on every call. Update calls it each frame, so the
        /// labels follow changes made elsewhere.
        /// </summary>
        private void SetMenuEntryText() {
            LightingDesc l = GLOBALS.Options.lightingDesc;
            this.meStyle.Text = "Style: <" + l.LightingStyle + ">";
            this.meSpeed.Text = "Speed:  < " + l.iSpeed + " >";
            this.meIntensity.Text = "Intensity: <" + l.iIntensity + ">";
            this.meColor.Text = "Color: <" + l.LightingColor + ">";
            this.meResetToDefaults.Text = "Reset Lighting To Defaults";

            // A style without a case here leaves the intensity help text as it was last set.
            switch (l.LightingStyle) {
                case eLightingStyle.Normal:
                    this.meIntensity.HelpText = "";
                    break;
                case eLightingStyle.Strobe:
                    this.meIntensity.HelpText = "How long each strobe lasts";
                    break;
                case eLightingStyle.Alternating:
                    this.meIntensity.HelpText = "How many lights are in the scene";
                    break;
            }
        }

        /// <summary>
        /// Advances the style and wraps from the last value before MAX back to Normal. It then
        /// rebuilds the menu, since the style decides which entries are shown.
        /// </summary>
        void meStyleSmallIncrease(object sender, PlayerIndexEventArgs e) {
            SharedSounds.PlayCue("MenuSelect");
            int itemp = (int)GLOBALS.Options.lightingDesc.LightingStyle;
            itemp++;
            if (itemp >= (int)eLightingStyle.MAX)
                itemp = (int)eLightingStyle.Normal;
            GLOBALS.Options.lightingDesc.LightingStyle = (eLightingStyle)itemp;
            this.InitMenu();//hacky way to handle render conditions
        }
        /// <summary>
        /// Stepping below zero wraps to the last value before MAX.
        /// </summary>
        void meStyleSmallDecrease(object sender, PlayerIndexEventArgs e) {
            SharedSounds.PlayCue("MenuSelect");
            int itemp = (int)GLOBALS.Options.lightingDesc.LightingStyle;
            itemp--;
            if (itemp < 0)
                itemp = (int)eLightingStyle.MAX - 1;
            GLOBALS.Options.lightingDesc.LightingStyle = (eLightingStyle)itemp;
            this.InitMenu();//hacky way to handle render conditions
        }
        /// <summary>
        /// The trial check runs before the normal clamp. In trial mode, stepping past the trial
        /// limit opens the buy screen and closes this menu, and the new speed is never stored. For
        /// example, if the trial limit were 3, going from 3 to 4 leaves the speed at 3.
        /// </summary>
        void meSpeedSmallIncrease(object sender, PlayerIndexEventArgs e) {
            int itemp = GLOBALS.Options.lightingDesc.iSpeed;
            itemp++;
            if (TrialMode.IsTrialMode) {
                if (itemp > GLOBALS.iMaxTrialLightingSpeed) {
                    HELPER.PostBuyScreen(this.ScreenManager, e.PlayerIndex);
                    this.ExitScreen();
                    return;
                }
            }
            // At the maximum, the value is written back unchanged and no sound plays. That silence
            // is the only sign the limit was reached.
            if (itemp > GLOBALS.iMaxLightingSpeed) {
                itemp = GLOBALS.iMaxLightingSpeed;
            } else {
                SharedSounds.PlayCue("MenuSelect");
            }
            GLOBALS.Options.lightingDesc.iSpeed = itemp;
            this.SetMenuEntryText();
        }
        /// <summary>
        /// Mirrors the increase at the lower bound and has no trial check.
        /// </summary>
        void meSpeedSmallDecrease(object sender, PlayerIndexEventArgs e) {
            int itemp = GLOBALS.Options.lightingDesc.iSpeed;
            itemp--;
            if (itemp < GLOBALS.iMinLightingSpeed) {
                itemp = GLOBALS.iMinLightingSpeed;
            } else {
                SharedSounds.PlayCue("MenuSelect");
            }
            GLOBALS.Options.lightingDesc.iSpeed = itemp;
            this.SetMenuEntryText();
        }
        /// <summary>
        /// Intensity has no trial limit, only the global minimum and maximum.
        /// </summary>
        void meIntensitySmallIncrease(object sender, PlayerIndexEventArgs e) {
            int itemp = GLOBALS.Options.lightingDesc.iIntensity;
            itemp++;
            if (itemp > GLOBALS.iMaxLightingIntensity) {
                itemp = GLOBALS.iMaxLightingIntensity;
            } else {
                SharedSounds.PlayCue("MenuSelect");
            }
            GLOBALS.Options.lightingDesc.iIntensity = itemp;
            this.SetMenuEntryText();
        }
        void meIntensitySmallDecrease(object sender, PlayerIndexEventArgs e) {
            int itemp = GLOBALS.Options.lightingDesc.iIntensity;
            itemp--;
            if (itemp < GLOBALS.iMinLightingIntensity) {
                itemp = GLOBALS.iMinLightingIntensity;
            } else {
                SharedSounds.PlayCue("MenuSelect");
            }
            GLOBALS.Options.lightingDesc.iIntensity = itemp;
            this.SetMenuEntryText();
        }
        /// <summary>
        /// Color cycles like style and wraps to White, but only the entry text is refreshed because
        /// color does not change which entries are shown.
        /// </summary>
        void meColorSmallIncrease(object sender, PlayerIndexEventArgs e) {
            SharedSounds.PlayCue("MenuSelect");
            int itemp = (int)GLOBALS.Options.lightingDesc.LightingColor;
            itemp++;
            if (itemp >= (int)eLightingColor.MAX)
                itemp = (int)eLightingColor.White;
            GLOBALS.Options.lightingDesc.LightingColor = (eLightingColor)itemp;
            this.SetMenuEntryText();
        }
        void meColorSmallDecrease(object sender, PlayerIndexEventArgs e) {
            SharedSounds.PlayCue("MenuSelect");
            int itemp = (int)GLOBALS.Options.lightingDesc.LightingColor;
            itemp--;
            if (itemp < 0)
                itemp = (int)eLightingColor.MAX - 1;
            GLOBALS.Options.lightingDesc.LightingColor = (eLightingColor)itemp;
            this.SetMenuEntryText();
        }
        /// <summary>
        /// Replaces the whole lighting description with the default. The menu is rebuilt, because
        /// the default style may hide or show entries.
        /// </summary>
        void meResetToDefaultsSelected(object sender, PlayerIndexEventArgs e) {
            SharedSounds.PlayCue("MenuSelect");
            GLOBALS.Options.lightingDesc = LightingDesc.Default;
            this.InitMenu();
        }

        /// <summary>
        /// Loading options here overwrites the in-memory lighting values with the stored ones
        /// before the player edits them.
        /// </summary>
        public override void LoadContent() {
            ScreenManager.Game.ResetElapsedTime();   
            GLOBALS.Options.Load();
        }

        /// <summary>
        /// Saving happens before MenuItemChosen is raised, so listeners see options that are
        /// already persisted.
        /// </summary>
        public override void UnloadContent() {
            GLOBALS.Options.Save();
            if (this.MenuItemChosen != null)
                this.MenuItemChosen(null, null);
        }

        /// <summary>
        /// The base update runs first, then the labels are refreshed from the global options.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen) {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            this.SetMenuEntryText();
        }

        /// <summary>
        /// Shows A for changing the highlighted value and B for leaving the menu, which the unload
        /// path saves.
        /// </summary>
        public override void DrawHelpGlyphs(SpriteBatch spriteBatch, GameTime gameTime) {
            HELPGLYPHS helpglyphs = new HELPGLYPHS();
            helpglyphs.Add(SharedGraphics.m_texButtonA, "Modify");
            helpglyphs.Add(SharedGraphics.m_texButtonB, "Save and Exit");
            HELPER.DrawHelpGlyphs(spriteBatch, helpglyphs, this.GetAlphaAsFloat(), true);
        }
    }
}
