/*
 * Builds and shows a fading help overlay that lists the short animations bound to the current
 * left-stick direction. The overlay content is rebuilt only when SetStickPos gets a new direction.
 * SetVisibility starts a fade in or out by resetting a shared elapsed timer, and Update advances
 * that timer each frame and pushes the resulting fade value into the overlay. Draw renders the
 * overlay in its own sprite batch and adds a lock icon in trial mode.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameStateManagement
{
    internal class InfoOverlayManager
    {
        /// <summary>
        /// Layout is fixed when the type is initialized, from the logical screen size shrunk by the
        /// safe-area percentage: the overlay is a third of the screen wide and three quarters high,
        /// and the lock icon sits at start plus size, the overlay's far corner.
        /// </summary>
        private static readonly Vector2 vStartingPoint = -(ScreenMath.m_vLogicalScreenDims / 2) * GLOBALS.fSafeAreaPercentage;
        private static readonly Vector2 vOverlaySize = new Vector2( ScreenMath.m_vLogicalScreenDims.X / 3, ScreenMath.m_vLogicalScreenDims.Y * 0.75f) * GLOBALS.fSafeAreaPercentage;
        private static readonly Vector2 vLockedIconLocation = vStartingPoint + vOverlaySize * new Vector2(1, 1);
        private static readonly float fLockedIconSize = 30;
        private static readonly float fDistanceBetweenBitmapAndText = 5;
        /// <summary>
        /// Fade length in milliseconds, used by FadeValue to turn elapsed time into a value from 0
        /// to 1.
        /// </summary>
        private static readonly float fFadeDuration = 300f;


        private static readonly float fBitmapSize = 5.5f; //should be big so we can see them
        private static readonly float fTitleTextSize = 0.45f; //from 0 to 1, where 1 covers entire menu button

        private static readonly float fExtraOverlaySpaceFactor = 1.2f;
        private float fTextSize;
        private InfoOverlay m_InfoOverlay;
        private StickPos m_CurrentStickPos;
        private bool m_bVisible;
        private TimeSpan m_FadeElapsed;
        public InfoOverlayManager( )
        {
            m_InfoOverlay = null;
            m_bVisible = false;
            m_CurrentStickPos = StickPos.None;
            fTextSize = GLOBALS.fOverlayTextSizeReal;
            // Builds the overlay at once so m_InfoOverlay is not null by the time Update or Draw
            // run.
            this.UpdateOverlayTextAndBitmaps(StickPos.None);

        }

        /// <summary>
        /// Discards and recreates the whole overlay, then reapplies the current fade so a rebuild
        /// in mid-fade does not jump; stickPos indexes both the name array and the arrow array.
        /// </summary>
        private void UpdateOverlayTextAndBitmaps(StickPos stickPos)
        {
            string szStickPos = GLOBALS.szStickPosNames[(int)stickPos];
            Vector2 vBitmapSize = vOverlaySize * 0.15f; //arbitrary - just a fixed size really

            m_InfoOverlay = new InfoOverlay(vStartingPoint, vOverlaySize, vBitmapSize, fDistanceBetweenBitmapAndText, fFadeDuration, fExtraOverlaySpaceFactor );
            m_InfoOverlay.SetFadeValue(this.FadeValue);
            //title + stick pos name
            m_InfoOverlay.AddTextStacked( "Freestyle", eFonts.Miramonte_Bold, fTitleTextSize, eFontJustification.Center);
            m_InfoOverlay.AddTextStacked("Animations", eFonts.Miramonte_Bold, fTitleTextSize, eFontJustification.Center);
            //mini stick bitmap
            m_InfoOverlay.AddBitmapStacked( SharedGraphics.m_LeftStickArrows[(int)stickPos], fBitmapSize*2, eFontJustification.Center); //let's make the dir area a little larger - we'll center it as well
            m_InfoOverlay.AddTextStacked("(" + szStickPos + ")", eFonts.Miramonte_Bold, fTextSize, eFontJustification.Center);

            //now draw bitmaps and names
            foreach (FullAnimation animation in GLOBALS.SharedShortAnimations.m_AnimationData)
            {
                // Only animations bound to this stick direction are listed, each with the texture
                // for its button combination and its menu name.
                if (stickPos == animation.StickPos)
                {
                    Texture2D pTexButton = SharedGraphics.GetTextureForButton( animation.Buttons );
                    m_InfoOverlay.AddBitmapAndTextStacked( pTexButton, fBitmapSize, animation.szMenuName, eFonts.Miramonte_Bold, fTextSize);
                }
            }
        }

        public void SetStickPos( StickPos stickPos )
        {
           // Skipping an unchanged direction avoids rebuilding the overlay on every frame the
           // stick is held.
           if( stickPos != m_CurrentStickPos )
           {
               this.UpdateOverlayTextAndBitmaps( stickPos );
               m_CurrentStickPos = stickPos;
           }
        }
        public void SetVisibility( bool bVisible )
        {
            // The timer is reset only when visibility actually changes, so calling this every
            // frame with the same value does not restart the fade.
            if( bVisible )
            {
                if( !m_bVisible )
                {
                    m_bVisible = true;
                    m_FadeElapsed = TimeSpan.Zero;
                }
            }
            else
            {
                if( m_bVisible )
                {
                    m_bVisible = false;
                    m_FadeElapsed = TimeSpan.Zero;
                }
            }
        }
        public bool IsVisible { get { return m_bVisible;} }

        private float FadeValue
        {
            get
            {
                // Example: 150 ms after becoming visible this gives 0.5, and 150 ms after hiding
                // it gives 1 - 0.5 = 0.5; from 300 ms on it stays at 1 when shown and 0 when
                // hidden.
                float fValue = (float)((double)this.m_FadeElapsed.TotalMilliseconds / fFadeDuration);

                if ( m_bVisible )
                {
                    fValue= Math.Min(fValue, 1f);
                }
                else
                {
                    fValue = (float)((double)this.m_FadeElapsed.TotalMilliseconds / fFadeDuration);
                    fValue = Math.Min(fValue, 1f);
                    fValue = 1f - fValue; //flip it around for fading out
                }

                return fValue;
            }
        }
      
        public void Update(GameTime gameTime)
        {
            this.m_FadeElapsed += gameTime.ElapsedGameTime; //update fading so we don't get artifacts a few frames later, it won't look like shit
            m_InfoOverlay.SetFadeValue(this.FadeValue);
        }

        void DrawLockedIcon( SpriteBatch spriteBatch)
        {
            if (m_bVisible) //only if it's locked and visible 
            {
                // The lock icon is drawn only for these three directions and only while the
                // overlay is visible.
                if (m_CurrentStickPos == StickPos.Right || m_CurrentStickPos == StickPos.Down || m_CurrentStickPos == StickPos.Up)
                {
                    HELPER.DrawSprite(spriteBatch, SharedGraphics.m_Locked, fLockedIconSize, vLockedIconLocation, 0, SpriteEffects.None, Color.White);
                }
            }
        }

        public void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            // Begins and ends its own batch, so this must not be called while the caller already
            // has this SpriteBatch begun.
            spriteBatch.Begin();

            m_InfoOverlay.Draw(spriteBatch, gameTime);

            //is it locked? we should display a lock icon on the overlay then
            if (TrialMode.IsTrialMode)
            {
                this.DrawLockedIcon(spriteBatch);
            }

            spriteBatch.End();
        }
    }
}
