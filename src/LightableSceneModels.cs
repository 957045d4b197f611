using Microsoft.Xna.Framework;
using XSIXNARuntime;

namespace GameStateManagement
{
    /// <summary>
    /// The dance floor's models as a lightable group: each model is a section, each of its meshes lit by a color;
    /// one section over all of them counts the meshes on through the models.
    /// </summary>
    class LightableSceneModels : ILightableObjectGroup
    {
        ModelAsset[] m_Models;

        public LightableSceneModels( ModelAsset[] Models )
        {
            m_Models = Models;
        }

        public int PotentialSections
        {
            get { return m_Models.Length; }
        }

        public int GetMeshesInSection( int iSection )
        {
            return m_Models[iSection].CrosswalkModel.Meshes.Count;
        }

        public void SetLightingDirectional( int iSection, int iModel, Vector3 vcColor, Vector3 vAngle )
        {
            // An iModel past this model's meshes carries over into the following models. With 3
            // and 4 meshes, section 0 and iModel 5 give model 1, mesh 2. Models without meshes are
            // skipped, and running past the last model throws.
            while ( iModel >= GetMeshesInSection( iSection ) )
            {
                iModel -= GetMeshesInSection( iSection );
                iSection++;
            }
            m_Models[iSection].GetMeshColors()[iModel] = vcColor;
        }

        public void SetDefaultLighting()
        {
            foreach ( ModelAsset model in m_Models )
            {
                Vector3[] vcMeshColors = model.GetMeshColors();
                for ( int i = 0; i < vcMeshColors.Length; i++ )
                {
                    // Vector3.One is full white.
                    vcMeshColors[i] = Vector3.One;
                }
            }
        }
    }
}
