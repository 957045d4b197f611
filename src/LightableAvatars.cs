using Microsoft.Xna.Framework;

namespace GameStateManagement
{
    /// <summary>
    /// The avatars as a lightable group: each avatar is a section of one model, lit by its directional light;
    /// one section over all of them counts the avatars as its models.
    /// </summary>
    class LightableAvatars : ILightableObjectGroup
    {
        static readonly Vector3 vcDefaultAmbientColor = new Vector3( 0.45f, 0.45f, 0.45f );
        static readonly Vector3 vcDefaultLightColor = new Vector3( 0.6f, 0.6f, 0.6f );
        static readonly Vector3 vDefaultLightDirection = Vector3.Normalize( new Vector3( -0.5f, -0.6f, -0.7f ) );

        AvatarFrame[] m_AvatarFrames;

        public LightableAvatars( AvatarFrame[] AvatarFrames )
        {
            m_AvatarFrames = AvatarFrames;
        }

        public int PotentialSections
        {
            get { return m_AvatarFrames.Length; }
        }

        /// <summary>
        /// Every avatar is a single section with one mesh.
        /// </summary>
        public int GetMeshesInSection( int iSection )
        {
            return 1;
        }

        public void SetLightingDirectional( int iSection, int iModel, Vector3 vcColor, Vector3 vAngle )
        {
            // A section spanning several avatars passes the offset in iModel, so iSection + iModel
            // picks the avatar. The sum must stay below the number of avatars.
            m_AvatarFrames[iSection + iModel].LightColor = vcColor;
            m_AvatarFrames[iSection + iModel].LightDirection = vAngle;
        }

        public void SetDefaultLighting()
        {
            foreach ( AvatarFrame af in m_AvatarFrames )
            {
                // Only the defaults set the ambient color; directional lighting leaves it as it
                // is.
                af.AmbientLightColor = vcDefaultAmbientColor;
                af.LightColor = vcDefaultLightColor;
                af.LightDirection = vDefaultLightDirection;
            }
        }
    }
}
