// Stand-in for the XNA Game Studio 3.1 model and effect types (Microsoft.Xna.Framework.Graphics), written for
// this project. A model placeholder is a small text file of the stand-in's own (see the README):
//   bone <name> <parent index, -1 for none> <x> <y> <z>     a bone and its translation from its parent
//   mesh <name> <bone index>                                 a mesh hanging from a bone, drawn with a BasicEffect
// Drawing renders nothing: the text screen shows no geometry.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Microsoft.Xna.Framework.Graphics
{
    public class ModelBone
    {
        internal ModelBone(string szName, int iIndex, ModelBone parent, Matrix transform)
        {
            Name = szName;
            Index = iIndex;
            Parent = parent;
            Transform = transform;
        }

        public string Name { get; private set; }
        public int Index { get; private set; }
        public ModelBone Parent { get; private set; }
        public Matrix Transform { get; set; }
    }

    public class ModelBoneCollection : ReadOnlyCollection<ModelBone>
    {
        internal ModelBoneCollection(IList<ModelBone> bones) : base(bones) { }

        public ModelBone this[string boneName]
        {
            get
            {
                foreach (ModelBone bone in this)
                    if (bone.Name == boneName)
                        return bone;
                throw new KeyNotFoundException(boneName);
            }
        }
    }

    public class ModelMesh
    {
        internal ModelMesh(ModelBone parentBone)
        {
            ParentBone = parentBone;
            Effects = new ReadOnlyCollection<Effect>(new Effect[] { new BasicEffect() });
        }

        public ModelBone ParentBone { get; private set; }
        public ReadOnlyCollection<Effect> Effects { get; private set; }

        public void Draw() { }
    }

    public class Model
    {
        public ModelBoneCollection Bones { get; private set; }
        public ReadOnlyCollection<ModelMesh> Meshes { get; private set; }
        public object Tag { get; set; }

        /// <summary>
        /// The array is not checked here. A null array fails with NullReferenceException and one
        /// shorter than Bones fails with IndexOutOfRangeException, where XNA throws
        /// ArgumentNullException or ArgumentOutOfRangeException.
        /// </summary>
        public void CopyAbsoluteBoneTransformsTo(Matrix[] destinationBoneTransforms)
        {
            foreach (ModelBone bone in Bones)
            {
                // parents come before their children
                destinationBoneTransforms[bone.Index] = bone.Parent == null
                    ? bone.Transform
                    : bone.Transform * destinationBoneTransforms[bone.Parent.Index];
            }
        }

        internal static Model FromText(string szPath)
        {
            List<ModelBone> bones = new List<ModelBone>();
            List<ModelMesh> meshes = new List<ModelMesh>();
            foreach (string szLine in File.ReadAllLines(szPath))
            {
                string[] words = szLine.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0 || words[0].StartsWith("#"))
                    continue;

                if (words[0] == "bone")
                {
                    int iParent = int.Parse(words[2], CultureInfo.InvariantCulture);
                    Vector3 vTranslation = new Vector3(float.Parse(words[3], CultureInfo.InvariantCulture),
                                                       float.Parse(words[4], CultureInfo.InvariantCulture),
                                                       float.Parse(words[5], CultureInfo.InvariantCulture));
                    // A parent index must name a bone from an earlier bone line, or bones[iParent]
                    // throws. This keeps parents before children, as CopyAbsoluteBoneTransformsTo
                    // needs, and a negative index gives a root bone.
                    bones.Add(new ModelBone(words[1], bones.Count, iParent < 0 ? null : bones[iParent], Matrix.CreateTranslation(vTranslation)));
                }
                else if (words[0] == "mesh")
                {
                    meshes.Add(new ModelMesh(bones[int.Parse(words[2], CultureInfo.InvariantCulture)]));
                }
                else
                {
                    throw new InvalidDataException(szPath + ": unknown line '" + szLine + "'");
                }
            }
            return new Model { Bones = new ModelBoneCollection(bones), Meshes = meshes.AsReadOnly() };
        }
    }

    public class EffectTechnique
    {
    }

    public class EffectParameter
    {
        internal EffectParameter(string szName) { Name = szName; }

        public string Name { get; private set; }
        internal object Value { get; private set; }

        public void SetValue(Vector3 value) { Value = value; }
        public void SetValue(Matrix value) { Value = value; }
    }

    public class Effect
    {
        internal Effect(params string[] parameterNames)
        {
            Techniques = new ReadOnlyCollection<EffectTechnique>(new[] { new EffectTechnique() });
            CurrentTechnique = Techniques[0];
            Parameters = parameterNames.Select(szName => new EffectParameter(szName)).ToList().AsReadOnly();
        }

        public EffectTechnique CurrentTechnique { get; set; }
        public ReadOnlyCollection<EffectTechnique> Techniques { get; private set; }
        public ReadOnlyCollection<EffectParameter> Parameters { get; private set; }
    }

    public class BasicDirectionalLight
    {
        public Vector3 Direction { get; set; }
        public Vector3 DiffuseColor { get; set; }
    }

    public class BasicEffect : Effect
    {
        public BasicEffect() : base("World", "View", "Projection")
        {
            DirectionalLight0 = new BasicDirectionalLight();
            DirectionalLight1 = new BasicDirectionalLight();
            DirectionalLight2 = new BasicDirectionalLight();
        }

        public Matrix World { get; set; }
        public Matrix View { get; set; }
        public Matrix Projection { get; set; }
        public bool PreferPerPixelLighting { get; set; }
        public BasicDirectionalLight DirectionalLight0 { get; private set; }
        public BasicDirectionalLight DirectionalLight1 { get; private set; }
        public BasicDirectionalLight DirectionalLight2 { get; private set; }

        /// <summary>
        /// Does nothing in this stub, while XNA's version turns lighting on and sets the three
        /// directional lights to its default rig.
        /// </summary>
        public void EnableDefaultLighting() { }
    }
}
