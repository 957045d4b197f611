using Microsoft.Xna.Framework;

namespace GameStateManagement {
    /// <summary>
    /// struct that describes where the avatar is and how we're scaling them, if needed
    /// </summary>
    public struct AvatarPosition {
        public Vector3 m_v;
        public float m_fSize;

        /// <summary>
        /// m_fSize is the scale for the avatar; both constructors assign every field, as a struct
        /// constructor must.
        /// </summary>
        public AvatarPosition(Vector3 v, float fSize) {
            this.m_v = v;
            this.m_fSize = fSize;
        }
        public AvatarPosition(float fX, float fY, float fZ, float fSize) {
            this.m_v = new Vector3(fX, fY, fZ);
            this.m_fSize = fSize;
        }
    }//end struct AvatarPosition
}//end namespace
