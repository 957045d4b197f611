using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameStateManagement
{
    class Pointer
    {
        private Texture2D m_Tex;

        private Vector2 m_vPos;
        private Vector2 m_vAcc;

        private TimeSpan? m_LastGameTime;

        private float m_fSize;

        const float fAccelAffinity = 0.2f;
        const double fMaxFrameDelay = 0.3;

        public Pointer(Texture2D p_Tex, float p_fSize)
        {
            m_Tex = p_Tex;
            m_fSize = p_fSize;

            m_vPos = Vector2.Zero;
            m_vAcc = Vector2.Zero;

            m_LastGameTime = null;
        }

        public void SetMovementVector(Vector2 vMovement)
        {
            // Each call moves m_vAcc a fifth of the way toward vMovement, so input is smoothed per
            // call, not per second. From zero toward (10,0) it gives (2,0), then (3.6,0).
            m_vAcc = Vector2.Lerp(m_vAcc, vMovement, fAccelAffinity);
        }

        private void CheckScreenBoundaries()
        {
            // Position stays within ±fWidthCheck and ±fHeightCheck of the origin.
            float fWidthCheck = 100f * GLOBALS.fSafeAreaPercentage;
            float fHeightCheck = (GLOBALS.fLogicalScreenHeight/2) * GLOBALS.fSafeAreaPercentage;

            if (m_vPos.X > fWidthCheck)
            {
                m_vPos.X = fWidthCheck;
                // Zeroing the clamped axis drops the stored speed, so moving away from the edge
                // starts from rest.
                m_vAcc.X = 0;
            }
            if (m_vPos.X < -fWidthCheck)
            {
                m_vPos.X = -fWidthCheck;
                m_vAcc.X = 0;
            }
            if (m_vPos.Y >  fHeightCheck)
            {
                m_vPos.Y = fHeightCheck;
                m_vAcc.Y = 0;
            }
            if (m_vPos.Y < -fHeightCheck)
            {
                m_vPos.Y = -fHeightCheck;
                m_vAcc.Y = 0;
            }
        }

        public Ray CalculateCursorRay(Matrix projectionMatrix, Matrix viewMatrix)
        {
            // create 2 positions in screenspace using the cursor position. 0 is as
            // close as possible to the camera, 1 is as far away as possible.
            Vector3 nearSource = new Vector3(m_vPos, 0f);
            Vector3 farSource = new Vector3(m_vPos, 1f);

            // use Viewport.Unproject to tell what those two screen space positions
            // would be in world space. we'll need the projection matrix and view
            // matrix, which are passed in. We also need a world
            // matrix, which can just be identity.
            Vector3 nearPoint = ScreenMath.m_LogicalViewport.Unproject(nearSource,
                projectionMatrix, viewMatrix, Matrix.Identity);

            Vector3 farPoint = ScreenMath.m_LogicalViewport.Unproject(farSource,
                projectionMatrix, viewMatrix, Matrix.Identity);

            // find the direction vector that goes from the nearPoint to the farPoint
            // and normalize it....
            Vector3 direction = farPoint - nearPoint;
            direction.Normalize();

            // ... and then create a new ray using nearPoint as the source.
            return new Ray(nearPoint, direction);
        }
        

        public void Update(GameTime gameTime)
        {
            // Enforce framerate independence
            if (m_LastGameTime == null)
            {
                // The first update only records the time, because there is no earlier frame to
                // measure from. The pointer does not move on this call.
                m_LastGameTime = gameTime.TotalGameTime;
                return;
            }

            TimeSpan elapsedTime = gameTime.TotalGameTime - m_LastGameTime.Value;

            // Long gaps are capped at 0.3 s so the pointer cannot jump after a stall. A 1 s gap
            // moves it as if 0.3 s had passed.
            if (elapsedTime.TotalSeconds > fMaxFrameDelay)
                elapsedTime = TimeSpan.FromSeconds(fMaxFrameDelay);

            // m_vAcc is applied as a rate per second, scaled by the real frame time.
            m_vPos += m_vAcc * (float)elapsedTime.TotalSeconds;

            CheckScreenBoundaries();

            m_LastGameTime = gameTime.TotalGameTime;
        }

        public void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            HELPER.DrawSprite(spriteBatch, m_Tex, m_fSize, m_vPos, 0f, SpriteEffects.None, Color.White);
        }
    }
}
