// Replacement for Softimage's XSI runtime for XNA (XSIXNARuntime), outside code, written for this project from
// its callers in XSIScene: a model asset loaded through the content manager with a color per mesh, the SAS
// container that hands camera, model and light values to effects, its point lights, and the animation types.
// The placeholder models carry no animation.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace XSIXNARuntime
{
    public class ModelAsset
    {
        readonly Vector3[] m_vcMeshColors;

        public ModelAsset(string szPath, ContentManager content, string szName)
        {
            Name = szName;
            CrosswalkModel = content.Load<Model>(szPath);
            Animations = new List<XSIAnimationContent>();
            m_vcMeshColors = Enumerable.Repeat(Vector3.One, CrosswalkModel.Meshes.Count).ToArray();
        }

        public string Name { get; private set; }
        public Model CrosswalkModel { get; private set; }
        public List<XSIAnimationContent> Animations { get; private set; }
        public int AnimationIndex { get; set; }
        public int OldAnimationIndex { get; set; }

        // the color each mesh is lit with; the array is the model's own, so lighting sets it in place
        public Vector3[] GetMeshColors()
        {
            return m_vcMeshColors;
        }
    }

    // the placeholder models carry no animation, so no clip is ever played back
    public class XSIAnimationContent
    {
        public void PlayBack(TimeSpan elapsedTime, float fBlend) { }
    }

    public class XSIAnimationData
    {
        public Matrix[] BoneTransforms { get; private set; }

        public void ComputeBoneTransforms(Matrix[] absoluteTransforms)
        {
            BoneTransforms = (Matrix[])absoluteTransforms.Clone();
        }
    }

    public class XSISASPointLight
    {
        public Vector4 Color;
        public Vector4 Position;
        public float Range;
    }

    public class XSISASContainer
    {
        public Matrix Model = Matrix.Identity;
        public Matrix View = Matrix.Identity;
        public Matrix Projection = Matrix.Identity;
        public List<XSISASPointLight> PointLights = new List<XSISASPointLight>();

        Matrix m_ViewProjection = Matrix.Identity;
        Matrix m_WorldViewProjection = Matrix.Identity;

        public void ComputeViewAndProjection()
        {
            m_ViewProjection = View * Projection;
        }

        public void ComputeModel()
        {
            m_WorldViewProjection = Model * m_ViewProjection;
        }

        // hands an effect parameter the SAS value its name asks for
        public void SetEffectParameterValue(EffectParameter parameter)
        {
            switch (parameter.Name)
            {
                case "World": parameter.SetValue(Model); break;
                case "View": parameter.SetValue(View); break;
                case "Projection": parameter.SetValue(Projection); break;
                case "WorldViewProjection": parameter.SetValue(m_WorldViewProjection); break;
            }
        }
    }
}
