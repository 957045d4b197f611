/*
 * Holds a camera offset from a point of interest in spherical form: a distance and two angles. It
 * can be built from two positions, eased toward another setting, and turned back into a vector.
 */
using Microsoft.Xna.Framework;

namespace GameStateManagement
{
    /// <summary>
    /// Where the camera sits around its interest: distance, phi (around the vertical) and theta (down from the vertical).
    /// </summary>
    public class CameraRotationSettings
    {
        public float Distance;
        public float Phi;
        public float Theta;

        public CameraRotationSettings()
        {
        }

        public CameraRotationSettings( Vector3 vPosition, Vector3 vInterest )
        {
            SetBasedOnPositionAndInterest( vPosition, vInterest );
        }

        public CameraRotationSettings( float fDistance, float fPhi, float fTheta )
        {
            Distance = fDistance;
            Phi = fPhi;
            Theta = fTheta;
        }

        public void SetBasedOnPositionAndInterest( Vector3 vPosition, Vector3 vInterest )
        {
            // Distance is the straight-line length between the two points. Both angles are
            // measured from the interest toward the camera.
            Distance = ( vPosition - vInterest ).Length();
            Phi = MATH3D.PhiBetweenTwoPoints( vInterest, vPosition );
            Theta = MATH3D.ThetaBetweenTwoPoints( vInterest, vPosition );
        }

        public static CameraRotationSettings SnappyLerp( CameraRotationSettings crsFrom, CameraRotationSettings crsTo, float fLerp )
        {
            // Eases each of the three values on its own and returns a new object, leaving both
            // inputs unchanged.
            return new CameraRotationSettings( HELPER.SnappyLerp( crsFrom.Distance, crsTo.Distance, fLerp ),
                                               HELPER.SnappyLerp( crsFrom.Phi, crsTo.Phi, fLerp ),
                                               HELPER.SnappyLerp( crsFrom.Theta, crsTo.Theta, fLerp ) );
        }

        // from the interest to the camera
        public Vector3 GetVectorToCamera()
        {
            return MATH3D.GetVectorFromDistanceAndAngles( Distance, Phi, Theta );
        }
    }
}
