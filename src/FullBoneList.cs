/*
 * Holds one transform matrix per bone for a fixed count of bones (GLOBALS.iAssumedBones) and
 * blends, copies and multiplies these sets bone by bone. Every constructor first makes sure the
 * shared list of all bone indices exists, then fills its own list to exactly the assumed bone
 * count. AnimationBlend uses that shared index list when no bones are named, and the * operator
 * combines two sets entry by entry.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace GameStateManagement
{
    /// <summary>
    /// Simple wrapper class combining a list of matrices for the bone transformation, including
    /// an implicit conversion from a generic list of matrices
    /// </summary>
    public class FullBoneList
    {
        //List of the specific bone transformation matrices.
        IList<Matrix> m_BoneTransforms;

        /// <summary>
        /// Shared list 0, 1, … iAssumedBones-1, built on the first construction of any
        /// FullBoneList; until then it and AllBones are null.
        /// </summary>
        static List<int> m_AllBoneIndices;

        public FullBoneList()
        {
            InitSingletons();
            m_BoneTransforms = new List<Matrix>(GLOBALS.iAssumedBones);
            for (int i = 0; i < GLOBALS.iAssumedBones; ++i)
            {
                m_BoneTransforms.Add(Matrix.Identity);
            }
        }

        /// <summary>
        /// Reads input[0] up to input[iAssumedBones-1] into a new list, so input needs at least
        /// that many entries; further entries are ignored.
        /// </summary>
        public FullBoneList(IList<Matrix> input)
        {
            InitSingletons();
            m_BoneTransforms = new List<Matrix>(GLOBALS.iAssumedBones);
            for (int i = 0; i < GLOBALS.iAssumedBones; ++i)
            {
                m_BoneTransforms.Add(input[i]);
            }

        }

        /// <summary>
        /// Passes the source's list to the list constructor, so the new object gets its own list
        /// and later writes to either object don't affect the other.
        /// </summary>
        public FullBoneList(FullBoneList input)
            : this(input.m_BoneTransforms)
        {
        }

        public static List<int> AllBones
        {
            get
            {
                return m_AllBoneIndices;
            }
        }

        void InitSingletons()
        {
            if (m_AllBoneIndices == null)
            {
                m_AllBoneIndices = new List<int>(GLOBALS.iAssumedBones);
                for (int i = 0; i < GLOBALS.iAssumedBones; ++i)
                {
                    m_AllBoneIndices.Add(i);
                }
            }
        }

        public void ResetToIdentity()
        {
            for (int bonCtr = 0; bonCtr < GLOBALS.iAssumedBones; bonCtr++)
            {
                this.m_BoneTransforms[bonCtr] = Matrix.Identity;
            }

        }

        /// <summary>
        /// Returns a new set that starts as a copy of BaseAnimation; for each listed bone, rotation
        /// is slerped and translation lerped toward AddedAnimation by fAmount (0 keeps base, 1
        /// takes added). Bones not listed keep the base value.
        /// </summary>
        public static FullBoneList AnimationBlend(FullBoneList BaseAnimation,
                                                  FullBoneList AddedAnimation,
                                                  List<int> BonesToBlend,
                                                  float fAmount)
        {
            FullBoneList outAnim = new FullBoneList(BaseAnimation);
            if (BonesToBlend == null)
            {
                BonesToBlend = m_AllBoneIndices;
            }

            for (int i = 0; i < BonesToBlend.Count; ++i)
            {
                int boneId = BonesToBlend[i];
                // Only the rotation part goes through the quaternion; the output below is rebuilt
                // from rotation and translation alone.
                Quaternion baseQuat = Quaternion.CreateFromRotationMatrix(BaseAnimation.m_BoneTransforms[boneId]);

                Quaternion additionalQuat = Quaternion.CreateFromRotationMatrix(AddedAnimation.m_BoneTransforms[boneId]);
                
                
                Quaternion lerpedValue;

                Quaternion.Slerp(ref baseQuat,
                                ref additionalQuat,
                                fAmount,	// blend value between 0 and 1
                    out lerpedValue);

                Matrix temp = BaseAnimation.m_BoneTransforms[boneId];
                Vector3 vA = temp.Translation;
                Vector3 vB = AddedAnimation.m_BoneTransforms[boneId].Translation;
                Vector3 vLerp;

                // Example: base translation (0,0,0), added (2,0,0), fAmount 0.5 gives (1,0,0).
                Vector3.Lerp(ref vA, ref vB, fAmount, out vLerp);

                // Rotation first, then translation, matching a rigid bone transform.
                outAnim.m_BoneTransforms[boneId] = Matrix.CreateFromQuaternion(lerpedValue) * Matrix.CreateTranslation(vLerp);


                
            }
                return outAnim;
            
        }

        //allow a list of matrices to be converted directly into a BoneList
        public static implicit operator FullBoneList(List<Matrix> input)
        {
            // The returned object wraps the given list itself rather than a copy, so later changes
            // to that list show through MatrixList.
            return new FullBoneList() { m_BoneTransforms = input };

        }

        public IList<Matrix> MatrixList
        {
            get
            {
                return m_BoneTransforms;
            }
        }

        public static FullBoneList operator *(FullBoneList b, IList<Matrix> input)
        {
            FullBoneList outBoneList;

            outBoneList = new FullBoneList();
            for (int bonCtr = 0; bonCtr < GLOBALS.iAssumedBones; bonCtr++)
            {
                // Per bone b[i] * input[i]; XNA uses row vectors, so b's transform applies before
                // input's. Both sides need at least iAssumedBones entries.
                outBoneList.m_BoneTransforms[bonCtr] = b.m_BoneTransforms[bonCtr] * input[bonCtr];
            }
            return outBoneList;
        }
    }
}
