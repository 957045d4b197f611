/*
 * Converts between a point's offset from a center and spherical angles about the Y axis. Phi is
 * measured in the X-Z plane from +Z toward +X, and theta is measured down from +Y.
 * GetVectorFromDistanceAndAngles turns a distance and both angles back into an offset.
 */
using System;
using Microsoft.Xna.Framework;

namespace GameStateManagement
{
    class MATH3D
    {
        public static float PhiBetweenTwoPoints( Vector3 vCenter, Vector3 vPoint)
        {
            Vector3 vToPoint = vPoint - vCenter;
            float fPhi;

            // Atan2 of two near-zero components gives no useful direction, so an offset that lies
            // along the Y axis gets phi 0.
            if (Math.Abs(vToPoint.X) < 1e-6 && Math.Abs(vToPoint.Z) < 1e-6)
            {
                // point stays directly above the center
                fPhi = 0.0f;
            }
            else
            {
                fPhi = (float)Math.Atan2(vToPoint.X, vToPoint.Z);
            }

            return fPhi;
        }

        public static float ThetaBetweenTwoPoints( Vector3 vCenter, Vector3 vPoint)
        {
            Vector3 vToPoint = vPoint - vCenter;
            float fLength = vToPoint.Length();
            float fTheta;
            // Rounding can push Y over length slightly past ±1, which Acos cannot accept, so the
            // value is clamped.
            float fYOverLength = vToPoint.Y / fLength;
            if (fYOverLength < -1.0)
            {
                fYOverLength = -1.0f;
            }
            if (fYOverLength > 1.0)
            {
                fYOverLength = 1.0f;
            }
            fTheta = (float)Math.Acos((double)fYOverLength);
            return fTheta;
        }

        // see http://www.falloutsoftware.com/tutorials/gl/gl8.htm
        public static Vector3 GetVectorFromDistanceAndAngles(float fDistance, float fPhi, float fTheta)
        {
            Vector3 Pos;
            // With distance 2, phi 0 and theta pi/2, this gives (0, 0, 2).
            Pos.Z = (float)(fDistance * Math.Sin(fTheta) * Math.Cos(fPhi));
            Pos.X = (float)(fDistance * Math.Sin(fTheta) * Math.Sin(fPhi));
            Pos.Y = (float)(fDistance * Math.Cos(fTheta));
            return Pos;
        }
    }
}
