using Microsoft.Xna.Framework;

namespace GameStateManagement
{
    /// <summary>
    /// Looks from m_vPosition toward m_vInterest. User moves apply only in the Free state; scripted
    /// moves are advanced by Update.
    /// </summary>
    public class Camera
    {
        float m_fFieldOfView;
        float m_fAspectRatio;
        float m_fClipPlaneNear;
        float m_fClipPlaneFar;

        Vector3 m_vPosition;
        Vector3 m_vInterest;

        /// <summary>
        /// Rotate, Orbit, Dolly and Pan are ignored unless the state is Free. A scripted move
        /// returns the state to Free when it finishes.
        /// </summary>
        enum CameraState
        {
            Free,
            MovingInterest,
            RotatingToTarget,
            OnTarget,
        };
        CameraState m_CameraState;

        CameraMoveRotation m_CameraMoveRotation;
        CameraMoveInterest m_CameraMoveInterest;
        CameraRotationSettings m_CRSRequestedByCaller;

        public Camera(Vector3 vPosition, Vector3 vInterest, float fFieldOfView, float fAspectRatio, float fClipPlaneNear, float fClipPlaneFar)
        {
            m_fFieldOfView = fFieldOfView;
            m_fAspectRatio = fAspectRatio;
            m_fClipPlaneNear = fClipPlaneNear;
            m_fClipPlaneFar = fClipPlaneFar;

            m_vPosition = vPosition;
            m_vInterest = vInterest;
            m_CameraState = CameraState.Free;

            m_CameraMoveRotation = new CameraMoveRotation();
            m_CameraMoveInterest = new CameraMoveInterest();
            m_CRSRequestedByCaller = new CameraRotationSettings();
        }
        public Matrix ViewMatrix
        {
            get 
            {
                // Up is +Y. The theta clamps in Rotate and Orbit keep the view direction from
                // becoming vertical, where a look-at with this up vector has no defined sideways
                // axis.
                return Matrix.CreateLookAt(m_vPosition, m_vInterest, new Vector3(0, 1, 0));            
            }
        }
        public Matrix ProjectionMatrix
        {
            get
            {
                // m_fFieldOfView is in degrees and is converted to radians here.
                return Matrix.CreatePerspectiveFieldOfView(
                    MathHelper.ToRadians(m_fFieldOfView), m_fAspectRatio, m_fClipPlaneNear, m_fClipPlaneFar);
            }
        }
        public float FieldOfView
        {
            get
            {
                return m_fFieldOfView;
            }
            set
            {
                m_fFieldOfView = value;
            }
        }

        /// <summary>
        /// crsNew is stored and applied as a rotation once the 100 ms interest move ends. With
        /// null, the camera returns to Free instead.
        /// </summary>
        public void InitiateMoveInterest(Vector3 vNewInterest, CameraRotationSettings crsNew)
        {
            m_CRSRequestedByCaller = crsNew;
            m_CameraMoveInterest.InitiateInterestMove(m_vInterest, vNewInterest, 100);
            m_CameraState = CameraState.MovingInterest;
        }

        public void InitiateRotationToCurrentInterest(CameraRotationSettings crs)
        {
            m_CameraMoveRotation.InitiateRotationToCurrentTarget(m_vPosition, m_vInterest, crs, 1000);
            m_CameraState = CameraState.RotatingToTarget;
        }

        public void Rotate(float dx, float dy) 
        {
            if (m_CameraState != CameraState.Free) 
                return;

            InternalRotate(dx, dy);
        }
        /// <summary>
        /// The camera position stays fixed and the interest swings around it at the same distance.
        /// </summary>
        void InternalRotate(float dx, float dy) // private
        {
            if (dx == 0 && dy == 0) 
                return;

            Vector3 t = m_vInterest - m_vPosition;		// Get distance, phi, theta of camera position to interest
            float fDistance = t.Length();
            float fPhi = MATH3D.PhiBetweenTwoPoints(m_vPosition, m_vInterest);
            float fTheta = MATH3D.ThetaBetweenTwoPoints(m_vPosition, m_vInterest);

            if (dx != 0)
                fPhi -= dx;
            if (dy != 0)
            {
                fTheta += dy;
                // Theta stays within [0.01, PI-0.01], so the view never points straight up or
                // down.
                fTheta = MathHelper.Clamp(fTheta, 0.01f, GLOBALS.M_PI - 0.01f);	// ** cap theta to 0.01 instead of zero, because of gimbal lock
            }

            t = MATH3D.GetVectorFromDistanceAndAngles(fDistance, fPhi, fTheta);
            t += m_vPosition;
            m_vInterest = t;
        }

        public void Orbit(float dx, float dy)
        {
            if (m_CameraState != CameraState.Free)
                return;

            InternalOrbit(dx, dy);
        }
        /// <summary>
        /// The interest stays fixed and the camera position swings around it at the same distance.
        /// </summary>
        void InternalOrbit(float dx, float dy) // private
        {
            if (dx == 0 && dy == 0) 
                return;

            float fDistance;
            float fPhi;
            float fTheta;

            // Get distance, phi, theta of camera position to interest
            Vector3 t = m_vInterest - m_vPosition;
            fDistance = t.Length();
            // Angles are measured from interest to position, the reverse of InternalRotate,
            // because it is the position that gets rebuilt.
            fPhi = MATH3D.PhiBetweenTwoPoints(m_vInterest, m_vPosition);
            fTheta = MATH3D.ThetaBetweenTwoPoints(m_vInterest, m_vPosition);
            // Edit
            if (dx != 0)
                fPhi -= dx;
            if (dy != 0)
            {
                fTheta += dy;
                // Theta at or below PI/2 - fLowestCameraAngle keeps the camera above the
                // interest's horizontal plane by at least that angle.
                fTheta = MathHelper.Clamp(fTheta, 0.01f, GLOBALS.M_PI / 2 - GLOBALS.fLowestCameraAngle); //  added a lowest allowable camera angle so it doesn't go through the floor (slightly)
            }

            // Reset themCamera
            t = MATH3D.GetVectorFromDistanceAndAngles(fDistance, fPhi, fTheta);
            t += m_vInterest;
            m_vPosition = t;
        }

        public void Dolly(float dx, float dy, bool bMoveInterestToo)
        {
            if (m_CameraState != CameraState.Free) 
                return;

            InternalDolly(dx, dy, bMoveInterestToo);
        }
        /// <summary>
        /// Distances are measured from GLOBALS.vDefaultCameraFocus, not from the current interest.
        /// The far clamp runs first, then the near clamp, then the height clamp, so the height
        /// limit always wins.
        /// </summary>
        void MoveCameraPositionWithinBounds(float fClosestDistance, float fFurthestDistance, float fLowestCameraY, bool bMoveInterestToo)
        {
            // The position before clamping is kept so the interest can be shifted by the same
            // correction.
            Vector3 vCameraPos = m_vPosition;
            Vector3 vVecFromDefaultCameraFocus;

            // clamp the furthest distance...do not let the camera get too far away from the avatar.
            vVecFromDefaultCameraFocus = m_vPosition - GLOBALS.vDefaultCameraFocus;
            if (vVecFromDefaultCameraFocus.Length() > fFurthestDistance)
            {
                Vector3 vNewCameraPosition;
                vNewCameraPosition = vVecFromDefaultCameraFocus;

                // Get direction
                vNewCameraPosition.Normalize();
                // Set distance
                m_vPosition = GLOBALS.vDefaultCameraFocus + vNewCameraPosition * fFurthestDistance;
            }

            // clamp the closest distance...do not let the camera get too close to the avatar.
            vVecFromDefaultCameraFocus = m_vPosition - GLOBALS.vDefaultCameraFocus;
            if (vVecFromDefaultCameraFocus.Length() < fClosestDistance)
            {
                Vector3 vNewCameraPosition;
                vNewCameraPosition = vVecFromDefaultCameraFocus;

                // Get direction
                vNewCameraPosition.Normalize();

                // Set distance
                m_vPosition = GLOBALS.vDefaultCameraFocus + vNewCameraPosition * fClosestDistance;
            }

            // clamp the lowest Y
            if (m_vPosition.Y < GLOBALS.fLowestCameraY)
                m_vPosition.Y = GLOBALS.fLowestCameraY;

            // Shifting the interest by the same offset as the position keeps the look direction
            // unchanged.
            if (bMoveInterestToo)
                m_vInterest = m_vInterest + (m_vPosition - vCameraPos);
        }
        void InternalDolly(float dx, float dy, bool bMoveInterestToo)
        {
            float fScaledDelta;

            // Positive totals move the camera away from the interest. For example, dx=1 and dy=0.5
            // move it 1.5 units back along the line of sight.
            fScaledDelta = dx + dy;

            // Get the vector from CenteredPositionForTest to interest
            Vector3 vDir = (m_vInterest - m_vPosition);

            // move camera position along that vector, normalized to make sure it's a reasonable amount
            Vector3 vMove = vDir;		// get direction
            // Normalizing makes the step size independent of the current distance to the interest.
            vMove.Normalize();			// normalize
            vMove *= fScaledDelta;	// scale the movement by the amount of movement

            // Set distance
            m_vPosition = m_vPosition - vMove;	// dolly along camera path, looking at interest

            // Moving the interest as well keeps the camera-to-interest distance constant.
            if (bMoveInterestToo)
                m_vInterest = m_vInterest - vMove;

            MoveCameraPositionWithinBounds(GLOBALS.fClosestDistanceToAvatar, GLOBALS.fFurthestDistanceToAvatar, GLOBALS.fLowestCameraY, bMoveInterestToo);
        }

        public void Pan(float dx, float dy) 
        {
            if (m_CameraState != CameraState.Free)
                return;

            InternalPan(dx, dy);
        }
        // Pan/Dolly functions get call as 2D translations
        // so we have to convert the window position mouse
        // deltas to motions in object (3D) space

        // Basically, we take the 2D delta and find in 3D space
        // what the delta 'means'.  ie dx and dy are converted to
        // vectors pointing towards the direction they would
        // move in 3D space if you were to take a photograph
        // of the camera 'screen' and then hold it up in space
        // and do real-world pan/dolly operations with the
        // camera.  So dx and dy are effectively moves in "real" space.
        //
        void InternalPan(float dx, float dy) // private
        {
            Vector3 vPan;	// in world space

            Vector3 vCamPos = m_vPosition;
            Vector3 vInterest = m_vInterest;
            Vector3 vDir;		// direction camera is looking

            vDir = (vInterest - vCamPos);

            // For example, dy=0.1 moves -2 units along vToUp, and dx moves 20 *
            // m_fPanRightScaleFactor * dx along vToRight.
            float fScale = -20f;

            vDir.Normalize();

            Vector3 vToRight;
            // vToRight is the view direction turned 90 degrees about Y in the XZ plane, so a
            // sideways pan never changes height.
            vToRight = new Vector3(-vDir.Z, 0, vDir.X);
            vToRight.Normalize();

            // vToUp is perpendicular to both the view direction and vToRight, so vertical pans
            // follow the screen's up direction.
            Vector3 vToUp = Vector3.Cross(vDir, vToRight);
            vToUp.Normalize();

            vToRight.Normalize();

            vToUp *= fScale * dy;        // move it to up screen coordinate
            vToRight *= -fScale * GLOBALS.m_fPanRightScaleFactor * dx;			// move to right screen coordinate

            vPan = vToRight + vToUp;		// compute how to move 3d coordinate

            // Position and interest move by the same vector, which keeps the look direction. The
            // bounds below then shift both together.
            m_vPosition = m_vPosition + vPan;
            m_vInterest = m_vInterest + vPan;

            MoveCameraPositionWithinBounds(GLOBALS.fClosestDistanceToAvatar, GLOBALS.fFurthestDistanceToAvatar, GLOBALS.fLowestCameraY, true);
        }

        public void UpdateRotationToTarget()
        {
            // The position is set on the final frame too. The lerp value is capped at 1, so the
            // camera lands exactly on the target.
            m_vPosition = m_CameraMoveRotation.GetNewCameraPosition();

            // if done, done
            if (m_CameraMoveRotation.IsCameraMoveDone())
            {
                m_CameraState = CameraState.Free;
            }
        }

        public void UpdateMovingInterest()
        {
            m_vInterest = m_CameraMoveInterest.GetNewInterestPosition();

            if (m_CameraMoveInterest.IsCameraMoveDone())
            {
                // if there are subsequent rotations requested by the caller, make the rotations
                if (m_CRSRequestedByCaller != null)
                {
                    InitiateRotationToCurrentInterest(m_CRSRequestedByCaller);
                    return;
                }

                m_CameraState = CameraState.Free;
            }
        }

        public void Update()
        {
            switch (m_CameraState)
            {
                case CameraState.Free: break;
                case CameraState.RotatingToTarget:
                    UpdateRotationToTarget(); break;
                case CameraState.MovingInterest:
                    UpdateMovingInterest();
                    break;
            }
        }
    }
}
