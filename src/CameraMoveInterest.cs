/*
 * Moves a camera's look-at point in a straight line from a start point to a destination over a set
 * time, with timing taken from CameraMoveBase. InitiateInterestMove must run first so the two
 * endpoints are set before positions are asked for.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace GameStateManagement
{
    public class CameraMoveInterest : CameraMoveBase
    {
        private Vector3 m_vInitialInterest, m_vDestinationInterest;

        public CameraMoveInterest()
        {
        }

        public void InitiateInterestMove(Vector3 InitialInterest, Vector3 DestinationInterest, int iDurationMS)
        {
            m_vInitialInterest = InitialInterest;
            m_vDestinationInterest = DestinationInterest;
            Initiate(iDurationMS);
        }

        public Vector3 GetNewInterestPosition()
        {
            float fLerp = GetLerpValue();
            
            // With a fraction of 0.5 between (0,0,0) and (10,0,0), Vector3.Lerp gives (5,0,0).
            Vector3 vReturn = Vector3.Lerp(m_vInitialInterest, m_vDestinationInterest, fLerp);
            return vReturn;
        }

    }
}
