using Microsoft.Xna.Framework.GamerServices;

namespace GameStateManagement {
    /// <summary>
    /// Bones of the avatar skeleton that the animation processing treats specially, numbered as the renderer's bones.
    /// </summary>
    internal enum AnimationBone {
        /// <summary>
        /// Values equal the AvatarBone ones, so the same number indexes either.
        /// </summary>
        Root = (int)AvatarBone.Root,
        CenterHead = (int)AvatarBone.Head,
    }//end enum AnimationBone
}//end namespace
