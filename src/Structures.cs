#region
using Microsoft.Xna.Framework;                  // Makes Vector3 available
#endregion  
namespace GameStateManagement
{
    // This maps from a BodyPart enum id to a list of XNA rigid avatar bones;
    //  typically just one bone, but some groups of bones belong to a
    //  single body part (e.g. forearm).
    struct IDToBonesMapping
    {
        /// <summary>
        /// Copies of this struct share the same bone array, since arrays are reference types.
        /// </summary>
        public IDToBonesMapping(AnimationBodyPartID p_ID,
                                 Microsoft.Xna.Framework.GamerServices.AvatarBone[] p_RootAvatarBones)
          { ID = p_ID; RootAvatarBones = p_RootAvatarBones; } // The body part-bone mapping

        public AnimationBodyPartID ID;             // Typed enum body part ID, one known about in tool and game
        public Microsoft.Xna.Framework.GamerServices.AvatarBone[]  RootAvatarBones; // Array of avatar bones that make up the body part (usually just one)
    }
    /// <summary>
    /// Pairs one body part ID with its animation track as a small value type.
    /// </summary>
    struct IDAndTrack
    {
        public IDAndTrack(AnimationBodyPartID p_ID, AnimationTrack p_Track)
          { ID = p_ID; Track = p_Track; } // The body part-track pairing

        public AnimationBodyPartID ID;             // Typed enum body part ID, one known about in tool and game
        public AnimationTrack    Track; // Animation track for the body part
    }
}
