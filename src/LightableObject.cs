using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameStateManagement
{
    /// <summary>
    /// An Object that can be lit by the scene lighting, must have the following components
    /// </summary>
    public interface ILightableObjectGroup
    {
        int PotentialSections { get; }
        int GetMeshesInSection(int iSection);
        void SetLightingDirectional(int iSection, int iModel, Vector3 vcColor, Vector3 vAngle);
        void SetDefaultLighting();
    }

    public enum LightableObjectsGroupIndex
    {
        SceneModels,
        Avatars,
        /// <summary>
        /// MAX equals 2, the group count, so it can size per-group arrays.
        /// </summary>
        MAX
    }

}
