using Microsoft.Xna.Framework;


namespace GameStateManagement
{
    public class CameraMoveRotation : CameraMoveBase
    {
        CameraRotationSettings m_CRSFrom;   // where should the camera try to move from
        CameraRotationSettings m_CRSTo;     // where should the camera try to get to?
        CameraRotationSettings m_CRSMid;    // just one object to save spending time on memory movement

        Vector3 m_CameraInterest;           // at what location is the camera looking, and also orbitting around

        public CameraMoveRotation()
        {
            m_CRSFrom = new CameraRotationSettings();
            m_CRSTo = new CameraRotationSettings();
            m_CRSMid = new CameraRotationSettings();            
        }

        public void InitiateRotationToCurrentTarget(Vector3 CameraPosition, Vector3 CameraInterest, CameraRotationSettings CRS, int iDurationMS)
        {
            m_CRSFrom.SetBasedOnPositionAndInterest(CameraPosition, CameraInterest);
            // m_CRSTo refers to the caller's object, so the Phi wrap below also changes the
            // caller's settings.
            m_CRSTo = CRS;

            // start simply by introducing a few cases, the following is just to ensure that
            // we always take the shorter path
            if ((m_CRSTo.Phi - m_CRSFrom.Phi) > GLOBALS.M_PI)
                m_CRSTo.Phi -= 2 * GLOBALS.M_PI;
            else if ((m_CRSFrom.Phi - m_CRSTo.Phi) > GLOBALS.M_PI)
                m_CRSTo.Phi += 2 * GLOBALS.M_PI;


            // The interest is fixed for the whole move, and the camera orbits around it.
            m_CameraInterest = CameraInterest;

            Initiate(iDurationMS);
        }


        public Vector3 GetNewCameraPosition()
        {
            float fLerpValue = GetLerpValue();

            // m_CRSMid is replaced with a new object every call.
            m_CRSMid = CameraRotationSettings.SnappyLerp(m_CRSFrom, m_CRSTo, fLerpValue);
            
            Vector3 vPositionToCamera = m_CRSMid.GetVectorToCamera();

            return m_CameraInterest + vPositionToCamera;
        }
    }
}
