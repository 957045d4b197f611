/*
 * Computes each frame's avatar bone pose by mixing four animation tracks, one each for root, arms,
 * legs and head. Each body part maps to one or more root bones, and the part drives those roots
 * plus every later bone whose parent chain reaches them. StartAnimation gives a clip and that bone
 * list to the part's track. Update advances every track, starts from identity or preset bones, and
 * then blends each animating track over its bones in a fixed order. The result is read through
 * CurrentBoneTransforms.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace GameStateManagement
{
    class AvatarAnimationManager
    {
        // Singleton objects
        static List<Matrix> m_IdentityBones;
        static AvatarRenderer m_AvatarRenderer;

        /// <summary>
        /// Null until the first Update, which replaces it with a freshly blended list.
        /// </summary>
        FullBoneList m_CurrentBoneTransforms = null;

        #region Track Management

        
        /// <summary>
        /// Update blends tracks in this array order, so a later part's pose is applied over an
        /// earlier one wherever their bone lists share bones.
        /// </summary>
        IDAndTrack[] m_IDsAndTracks = { new IDAndTrack(AnimationBodyPartID.Root,  new AnimationTrack(GLOBALS.fCrossFadeMS)),
                                 new IDAndTrack(AnimationBodyPartID.Arms,  new AnimationTrack(GLOBALS.fCrossFadeMS)),
                                 new IDAndTrack(AnimationBodyPartID.Legs,  new AnimationTrack(GLOBALS.fCrossFadeMS)),
                                 new IDAndTrack(AnimationBodyPartID.Head,  new AnimationTrack(GLOBALS.fCrossFadeMS)) };
        #endregion

        #region Mapping Tables

        /// <summary>
        /// Root bones for each body part; a part's full bone list also includes every bone
        /// descending from these.
        /// </summary>
        static AvatarBone[] m_RootAvatarBonesRoot = { AvatarBone.Root };
        static AvatarBone[] m_RootAvatarBonesArms = { AvatarBone.ClavicleLeft, AvatarBone.ClavicleRight };
        static AvatarBone[] m_RootAvatarBonesLegs = { AvatarBone.HipLeft, AvatarBone.HipRight };
        static AvatarBone[] m_RootAvatarBonesHead = { AvatarBone.Neck };

        static IDToBonesMapping[] m_IDToBonesMapping = 
        {
            new IDToBonesMapping(AnimationBodyPartID.Root, m_RootAvatarBonesRoot),
            new IDToBonesMapping(AnimationBodyPartID.Arms, m_RootAvatarBonesArms),
            new IDToBonesMapping(AnimationBodyPartID.Legs, m_RootAvatarBonesLegs),
            new IDToBonesMapping(AnimationBodyPartID.Head, m_RootAvatarBonesHead),
        };

        #endregion

        #region Constructors

        public AvatarAnimationManager()
        {
            InitSingletons();
        }

        /// <summary>
        /// Built once and shared by all instances, so later managers reuse the first one's statics.
        /// The renderer is used here only for its ParentBones table, so a random description is
        /// enough.
        /// </summary>
        static void InitSingletons()
        {
            if (m_IdentityBones == null)
            {
                m_IdentityBones = new List<Matrix>(GLOBALS.iAssumedBones);
                for (int i = 0; i < GLOBALS.iAssumedBones; i++) m_IdentityBones.Add(Matrix.Identity);
            }
            if (m_AvatarRenderer == null)
            {
                m_AvatarRenderer = new AvatarRenderer(AvatarDescription.CreateRandom());
            }
        }
        #endregion

        #region Bone Management

        /// <summary>
        /// Returns the bone's index followed by its descendants. It scans later indices once and
        /// adds a bone whose parent is already listed, so parents must come before their children.
        /// For example, starting from {5}, bone 6 with parent 5 and then bone 7 with parent 6 are
        /// added, while bone 8 with parent 2 is skipped.
        /// </summary>
        List<int> FindInfluencedBones(AvatarBone avatarBone)
        {
            List<int> avatarBones = new List<int>();
            avatarBones.Add((int) avatarBone);


            // Sequentially since children on right side pop up after children on left side
            for (int i = avatarBones[0] + 1; i < m_AvatarRenderer.ParentBones.Count; i++)
            {
                if (avatarBones.Contains(m_AvatarRenderer.ParentBones[i])) avatarBones.Add(i);
            }


            return avatarBones;
        }

        static AvatarBone[] GetBoneRootsFromBodyPart(AnimationBodyPartID ID)
        {
            foreach (IDToBonesMapping bpbm in m_IDToBonesMapping)
            {
                if (bpbm.ID == ID) return bpbm.RootAvatarBones;
            }
            return null;
        }
        List<int> GetBoneListFromBodyPartID(AnimationBodyPartID ID)
        {
            // Assume at least this size to save memory
            List<int> RetBones = new List<int>(GLOBALS.iAssumedBones);

            // Initialize with all the roots
            AvatarBone[] Roots = GetBoneRootsFromBodyPart(ID);

            // Figure out all the influenced bones
            foreach (AvatarBone ab in Roots)
            {
                List<int> InfluencedBones = FindInfluencedBones(ab);
                // Union drops indices that are already present, so a bone reached from two roots
                // appears only once, in first-seen order.
                RetBones = Enumerable.ToList<int>(Enumerable.Union<int>(RetBones, InfluencedBones));
            }

            return RetBones;
        }
        AnimationTrack TrackFromID(AnimationBodyPartID bodyPartID)
        {
            foreach (IDAndTrack idt in m_IDsAndTracks)
            {
                if (idt.ID == bodyPartID) return idt.Track;
            }
            return null;
        }
        #endregion

        #region Animation Management
        /// <summary>
        /// Rebuilds the bone list on every call and passes the global fade-in and fade-out times to
        /// the track.
        /// </summary>
        public void StartAnimation(CustomAvatarAnimation.CustomAvatarAnimationData cad, AnimationBodyPartID BodyPartID, bool bQueue)
        {
            AnimationTrack track = TrackFromID(BodyPartID);
            List<int> BoneList = GetBoneListFromBodyPartID(BodyPartID);
            track.StartAnimation(cad, BoneList, GLOBALS.fFadeInMS, GLOBALS.fFadeOutMS, bQueue);
        }
        #endregion

        #region Track Queries

        public FullBoneList CurrentBoneTransforms { get { return m_CurrentBoneTransforms; } }

        /// <summary>
        /// A null p_PresetBones starts from the shared identity list. Every track is advanced
        /// before any is sampled, and bones that no animating track covers keep the starting pose.
        /// </summary>
        public void Update(TimeSpan tsVirtualElapsedTime, List<Matrix> p_PresetBones)
        {
            // Orient them to identity

            List<Matrix> IdentBones = (p_PresetBones == null) ? m_IdentityBones : p_PresetBones;

            m_CurrentBoneTransforms = new FullBoneList((IList<Matrix>)IdentBones);

            // Update the tracks
            foreach(IDAndTrack idat in m_IDsAndTracks)
            {
                idat.Track.Update(tsVirtualElapsedTime);
            }

            // Get the current transforms
            FullBoneList BoneTransforms;
            float fFadeValue;
            foreach (IDAndTrack idat in m_IDsAndTracks)
            {
                if (idat.Track.IsAnimating)
                {
                    idat.Track.GetBoneTransformsAndFadeValue(out BoneTransforms, out fFadeValue);
                    List<int> BoneList = GetBoneListFromBodyPartID(idat.ID);
                    // Each blend takes the previous result as input, so the fade value mixes this
                    // track over everything blended before it, on this part's bones only.
                    m_CurrentBoneTransforms = FullBoneList.AnimationBlend(m_CurrentBoneTransforms, BoneTransforms, BoneList, fFadeValue);
                }
            }
        }
        /// <summary>
        /// The compiler removes calls to this method in builds where DEBUG is not defined.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        public void Draw(SpriteBatch spriteBatch)
        {
        }
        #endregion
    }
    
}
