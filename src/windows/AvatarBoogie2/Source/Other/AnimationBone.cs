using Microsoft.Xna.Framework.GamerServices;

namespace GameStateManagement {
    /// <summary>
    /// Bones of the avatar skeleton that the animation processing treats specially, numbered as the renderer's bones.
    /// </summary>
    internal enum AnimationBone {
        Root = AvatarBone.Root,
        CenterHead = AvatarBone.Head,
    }//end enum AnimationBone
}//end namespace
