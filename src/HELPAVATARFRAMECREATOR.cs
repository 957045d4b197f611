using Microsoft.Xna.Framework.Graphics;

namespace GameStateManagement
{
    /// <summary>
    /// Makes the avatar frames for avatars being added to the scene.
    /// </summary>
    class HELPAVATARFRAMECREATOR
    {
        /// <summary>
        /// An avatar frame for each avatar to add, with its idle and dance animations and speed, already idling.
        /// The frames are made on the game's thread (the avatar singletons are not safe to make from worker threads),
        /// whether or not threads are allowed.
        /// </summary>
        public static AvatarFrame[] AvatarFrameCreator( SpriteBatch spriteBatch, AVATARTOADD[] AvatarToAdd, bool bAllowedThreads )
        {
            // One frame per entry, in the same order, so af[i] belongs to AvatarToAdd[i]. An empty
            // input gives an empty array.
            AvatarFrame[] af = new AvatarFrame[AvatarToAdd.Length];

            for ( int i = 0; i < AvatarToAdd.Length; i++ )
            {
                af[i] = new AvatarFrame( AvatarToAdd[i].ao, AvatarToAdd[i].bIsSpecific, AvatarToAdd[i].gIdle, AvatarToAdd[i].gDance );
                af[i].AnimationSpeed = AvatarToAdd[i].AnimationSpeed;
                af[i].StartIdleAnimation();
            }

            return af;
        }
    }
}
