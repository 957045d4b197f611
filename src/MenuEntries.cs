/*
 * Represents one menu line with text, optional multi-line help text, a base scale and a tag, and
 * raises events when the entry is chosen or adjusted. Update takes whether the entry is selected
 * and eases selectionFade between 0 and 1. Draw uses that fade to enlarge the selected entry,
 * draws a black shadow under the text, and draws help text for the selected entry. A MENUENTRYINFO
 * tag replaces the caller's layout. Entries sort by text.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameStateManagement
{
    /// <summary>
    /// Helper class represents a single entry in a MenuScreen. By default this
    /// just draws the entry text string, but it can be customized to display menu
    /// entries in different ways. This also provides an event that will be raised
    /// when the menu entry is selected.
    /// </summary>
    class MenuEntry : IComparable<MenuEntry>
    {
        #region Fields
        protected string text;
        protected string[] helptext;
        protected float m_fScale;

        private object m_Object;

        protected float selectionFade;

        /// <summary>
        /// When a subclass sets it, Draw uses it instead of the caller's colour, unless a
        /// MENUENTRYINFO tag is present.
        /// </summary>
        protected Color? m_SpecificColor = null;

        // Stop the menu entry from being clicked
        private bool bEnabled = true;

        #endregion

        #region Properties
        public bool Enabled { get { return bEnabled; } set { bEnabled = value; } }

        /// <summary>
        /// Gets or sets the text of this menu entry.
        /// </summary>
        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        public string HelpText
        {
            // Joins the stored lines with newlines and trims any trailing ones. With no help text
            // it returns an empty string. A two-line string reads back unchanged, but trailing
            // newlines are lost.
            get { string s = ""; if (helptext != null) foreach (string ss in helptext) { s += ss + '\n'; } s = s.TrimEnd('\n'); return s; }
            set { helptext = value.Split('\n'); }
        }

        public object Tag
        {
            get { return m_Object; }
            set { m_Object = value; }
        }
        #endregion

        #region Events


        /// <summary>
        /// Event raised when the menu entry is selected.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> Selected;

        /// <summary>
        /// Increase and decrease events come in three step sizes, and each is raised only through
        /// its matching On method.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> SmallIncrease;

        public event EventHandler<PlayerIndexEventArgs> SmallDecrease;

        public event EventHandler<PlayerIndexEventArgs> LargeIncrease;

        public event EventHandler<PlayerIndexEventArgs> LargeDecrease;

        public event EventHandler<PlayerIndexEventArgs> HugeIncrease;

        public event EventHandler<PlayerIndexEventArgs> HugeDecrease;

        /// <summary>
        /// Method for raising the Selected event.
        /// </summary>
        protected internal virtual void OnSelectEntry(PlayerIndex playerIndex)
        {
            // Does nothing when there are no subscribers; the sender is always this entry.
            if (Selected != null)
                Selected(this, new PlayerIndexEventArgs(playerIndex));
        }
        protected internal virtual void OnSmallIncreaseEntry(PlayerIndex playerIndex)
        {
            if (SmallIncrease != null)
                SmallIncrease(this, new PlayerIndexEventArgs(playerIndex));
        }
        protected internal virtual void OnSmallDecreaseEntry(PlayerIndex playerIndex)
        {
            if (SmallDecrease != null)
                SmallDecrease(this, new PlayerIndexEventArgs(playerIndex));
        }
        protected internal virtual void OnLargeDecreaseEntry(PlayerIndex playerIndex)
        {
            if (LargeDecrease != null)
                LargeDecrease(this, new PlayerIndexEventArgs(playerIndex));
        }
        protected internal virtual void OnLargeIncreaseEntry(PlayerIndex playerIndex)
        {
            if (LargeIncrease != null)
                LargeIncrease(this, new PlayerIndexEventArgs(playerIndex));
        }
        protected internal virtual void OnHugeDecreaseEntry(PlayerIndex playerIndex)
        {
            if (HugeDecrease != null)
                HugeDecrease(this, new PlayerIndexEventArgs(playerIndex));
        }
        protected internal virtual void OnHugeIncreaseEntry(PlayerIndex playerIndex)
        {
            if (HugeIncrease != null)
                HugeIncrease(this, new PlayerIndexEventArgs(playerIndex));
        }
        #endregion

        #region Initialization

        /// <summary>
        /// Constructs a new menu entry with the specified text.
        /// </summary>
        public MenuEntry(string text)
        {
            this.text = text;
            this.m_fScale = 1.0f;
        }

        public virtual void Update(bool isSelected, GameTime gameTime)
        {
            // Four units of fade per second, so a full fade in or out takes a quarter second. At
            // 1/60 s per frame that adds about 0.067 per frame.
            float fadeSpeed = (float)gameTime.ElapsedGameTime.TotalSeconds * 4;

            if (isSelected)
                selectionFade = Math.Min(selectionFade + fadeSpeed, 1);
            else
                selectionFade = Math.Max(selectionFade - fadeSpeed, 0);
        }

        /// <summary>
        /// Turns fAlpha into an alpha amount to subtract, 255 × (1 − fAlpha), so an fAlpha of 0.8
        /// removes 51.
        /// </summary>
        public virtual void Draw(ScreenManager screenManager, Vector2 position, Color p_color, byte bTransitionAlpha, float fAlpha, eFontJustification p_just,
            bool isSelected, bool bEnlargeSelected, GameTime gameTime)
        {
            SpriteBatch spriteBatch = screenManager.SpriteBatch;

            // Why not just apply any color.Transparency to any given screen? oh well
            byte bMenuTransparency = (byte)(255f * (1.0f - fAlpha));

            Color color;
            float origScale;
            eFontJustification justification;
            // Menuentryinfo items carry their own position, scale, color and justification
            if (Tag is MENUENTRYINFO)
            {
                // With a MENUENTRYINFO tag, its colour is used as given, without the transition
                // alpha or the selection enlargement that the other branch applies.
                MENUENTRYINFO mei = (Tag as MENUENTRYINFO);
                color = mei.c;
                origScale = mei.f;
                position = mei.v;
                justification = mei.j;
            }
            else
            {
                if (m_SpecificColor.HasValue) color = m_SpecificColor.Value;
                else color = p_color;               
                color.A = bTransitionAlpha;
                // Byte subtraction yields an int, so the clamp keeps the result in range: a
                // transition alpha of 40 minus 51 gives -11, which is stored as 0.
                color.A = (byte)Math.Max(0, color.A - bMenuTransparency);

                if (bEnlargeSelected) origScale = m_fScale + GLOBALS.fMenuScaleAddForSelected * selectionFade;
                else origScale = m_fScale;
                justification = p_just;
            }


            SpriteFont f = SharedFonts.GetSpritefontFromEnum(GLOBALS.FontMenuEntryText);
            // This is the height gained by scaling beyond the base scale. Moving the text up by
            // half of it keeps enlarged text centred on its unenlarged line. For example, a 0.2
            // gain on 20-unit line spacing at factor 1 gives 4 before logical conversion.
            float fCompenateYDifference =
                ScreenMath.ScreenToLogicalSize(ScreenMath.ScaleFactorVs640() * ((origScale - m_fScale) ) * f.LineSpacing);
            position -= new Vector2(0.0f, fCompenateYDifference / 2.0f);            

            string CleanedText = HELPER.GetCleanedText(text, f);

            // The shadow gets the same alpha reduction as the text. It is drawn first, at an
            // offset, so the text lands on top of it.
            Color tmpClr = new Color(0, 0, 0, bTransitionAlpha);
            tmpClr.A = (byte)Math.Max(0, tmpClr.A - bMenuTransparency);

            Vector2 ShadowPosition = position + GLOBALS.vMenuShadowOffset;
            float fScale = origScale* ScreenMath.ScaleFactorVs640();
            
            SharedFonts.DrawString(spriteBatch, GLOBALS.FontMenuEntryText, CleanedText, ShadowPosition, tmpClr, fScale, justification,false);

            SharedFonts.DrawString(spriteBatch, GLOBALS.FontMenuEntryText, CleanedText, position, color, fScale, justification,false);

            // Help Text
            if (isSelected)
            {
                Color helpTextColor = GLOBALS.FontMenuEntryHelpTextColor;
                helpTextColor.A -= bMenuTransparency;
                if (helptext != null)
                {
                    SharedFonts.DrawHelpText(spriteBatch, GLOBALS.FontMenuEntryHelpText, helptext, helpTextColor,eFontJustification.Center,false);
                }
            }
        }

        /// <summary>
        /// Uses the base scale, not the enlarged one, so a selected entry reports the same height.
        /// The result is truncated to an int.
        /// </summary>
        public virtual int GetHeight()
        {
            SpriteFont s = SharedFonts.GetSpritefontFromEnum(GLOBALS.FontMenuEntryText);
            return (int)((s.LineSpacing * m_fScale) * ScreenMath.ScaleFactorVs640());
        }


        #endregion

        public void SetScale(float fScale)
        {
            this.m_fScale = fScale;
        }

        public int CompareTo(MenuEntry other)
        {
            // Compares text without regard to letter case.
            return string.Compare(this.text, other.text, true);
        }

    }
}
