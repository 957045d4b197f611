/*
 * Animates and draws one avatar. Update scales the frame time by AnimationSpeed, then advances
 * either a preset animation or a dance sampled from the full animations. The resulting bone
 * matrices become the base pose, unless the copied follow pose replaces them. A fresh list of that
 * pose goes to an AvatarAnimationManager, whose output becomes the current pose. Draw renders that
 * pose at a world matrix built from Scale, Rotation and Position. A Start animation method has to
 * run before Update, which reads whichever source was chosen last, and View and Projection have to
 * be set before Draw.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace GameStateManagement
{
    /// <summary>
    /// One avatar on screen: its renderer, the animation it plays (a preset, or one of the game's full
    /// dances), the short moves its animation manager blends over that, and where it stands.
    /// </summary>
    public class AvatarWrapperCustom
    {
        AvatarRenderer m_AvatarRenderer;
        AvatarAnimationManager m_AnimationManager;

        /// <summary>
        /// Chooses which of the two animations below Update advances. The other one is left as it
        /// was.
        /// </summary>
        AnimationSource m_AnimationSource;
        AvatarAnimation m_PresetAnimation;
        FullAnimation m_CustomAnimation;
        /// <summary>
        /// Position in the custom dance. Looping, bouncing and clamping all keep it between 0 and
        /// the span from the first keyframe to the last.
        /// </summary>
        TimeSpan m_tsCustomPosition;
        /// <summary>
        /// A value of 1 runs forward and -1 runs backward. It only flips when a back-and-forth
        /// dance bounces off an end.
        /// </summary>
        int m_iPingPongDirection = 1;
        bool m_bLooping;

        /// <summary>
        /// The pose from the last Update, as returned by the animation manager.
        /// </summary>
        FullBoneList m_CurrentBones = new FullBoneList();
        /// <summary>
        /// Only a preset animation sets the expression, so during a custom dance it keeps its last
        /// value.
        /// </summary>
        AvatarExpression m_Expression;

        public Vector3 Position;
        public Vector3 Rotation;
        public float Scale = 1.0f;
        /// <summary>
        /// Multiplies elapsed time. For example, 0.5 on a 16 ms frame advances the animations by 8
        /// ms.
        /// </summary>
        public float AnimationSpeed = 1.0f;
        /// <summary>
        /// Used as the base pose in place of the avatar's own animation, but only while FollowMode
        /// is true and this is not null.
        /// </summary>
        public FullBoneList FollowBoneList;

        // the copied pose goes when follow mode ends: a follower without a fresh one dances its own animation
        bool m_bFollowMode;
        public bool FollowMode { get { return m_bFollowMode; } set { m_bFollowMode = value; if ( !value ) FollowBoneList = null; } }

        //=================================================================================
        // Avatars need no shared device resources on this platform; each renderer loads its own.
        public static void Initialize( GraphicsDevice graphicsDevice, ContentManager content )
        {
        }

        //=================================================================================
        public AvatarWrapperCustom( AvatarDescription avatarDescription )
        {
            m_AvatarRenderer = new AvatarRenderer( avatarDescription );
            m_AnimationManager = new AvatarAnimationManager();
        }

        public Vector3 AmbientLightColor { get { return m_AvatarRenderer.AmbientLightColor; } set { m_AvatarRenderer.AmbientLightColor = value; } }
        public Vector3 LightColor { get { return m_AvatarRenderer.LightColor; } set { m_AvatarRenderer.LightColor = value; } }
        public Vector3 LightDirection { get { return m_AvatarRenderer.LightDirection; } set { m_AvatarRenderer.LightDirection = value; } }
        /// <summary>
        /// These setters are write-only pass-throughs. Draw never sets them, so the caller has to.
        /// </summary>
        public Matrix View { set { m_AvatarRenderer.View = value; } }
        public Matrix Projection { set { m_AvatarRenderer.Projection = value; } }

        //=================================================================================
        public void StartPresetAnimation( AvatarAnimationPreset preset, bool bLooping )
        {
            m_AnimationSource = AnimationSource.Preset;
            m_PresetAnimation = new AvatarAnimation( preset );
            m_bLooping = bLooping;
        }

        //=================================================================================
        public void StartCustomAnimation( string szName, bool bLooping )
        {
            m_AnimationSource = AnimationSource.Custom;
            // Resets position and direction, so a new dance starts at its first keyframe moving
            // forward.
            m_CustomAnimation = GLOBALS.SharedFullAnimations.m_AnimationData[GLOBALS.SharedFullAnimations.GetAnimationIndex( szName )];
            m_tsCustomPosition = TimeSpan.Zero;
            m_iPingPongDirection = 1;
            m_bLooping = bLooping;
        }

        //=================================================================================
        // A move of the short (or full) animations, played on its body part's track
        public void StartAnimationInAnimationManager( string szName, AnimationCategory category, bool bQueue )
        {
            // Short picks the short set, and any other category uses the full set.
            SharedAnimations animations = ( category == AnimationCategory.Short ) ? GLOBALS.SharedShortAnimations : GLOBALS.SharedFullAnimations;
            FullAnimation fa = animations.m_AnimationData[animations.GetAnimationIndex( szName )];
            // The animation's body part picks the manager track, and bQueue is handed to the
            // manager unchanged.
            m_AnimationManager.StartAnimation( fa.m_CustomAvatarAnimationDataProcessed, fa.BodyPart, bQueue );
        }

        //=================================================================================
        public void JumpToRandomAnimationTime()
        {
            // A fraction in [0, 1) of the length. For example, 0.25 of a 4-second preset jumps to
            // 1 second.
            double dRandom = HELPER.m_Random.NextDouble();
            if ( m_AnimationSource == AnimationSource.Preset )
            {
                m_PresetAnimation.CurrentPosition = TimeSpan.FromTicks( (long)( m_PresetAnimation.Length.Ticks * dRandom ) );
            }
            else
            {
                // Custom dances use the keyframe span instead of a clip length, so a jump never
                // lands past the last keyframe.
                m_tsCustomPosition = TimeSpan.FromTicks( (long)( CustomAnimationSpanTicks() * dRandom ) );
            }
        }

        //=================================================================================
        // From the first keyframe to the last: the custom animation turns (or loops) there, so that no pose is held
        long CustomAnimationSpanTicks()
        {
            List<CustomAvatarAnimation.AvatarKeyFrame> keyframes = m_CustomAnimation.m_CustomAvatarAnimationDataProcessed.Keyframes;
            // Returns at least one tick, so the modulo and bounce arithmetic in
            // UpdateCustomPosition never runs on a zero length.
            return Math.Max( 1, keyframes[keyframes.Count - 1].Time.Ticks );
        }

        //=================================================================================
        public FullBoneList GetBoneList()
        {
            return new FullBoneList( m_CurrentBones );
        }

        //=================================================================================
        // Advances the custom animation, looping or bouncing back and forth as the dance says
        void UpdateCustomPosition( TimeSpan tsElapsed )
        {
            long lLength = CustomAnimationSpanTicks();
            // Elapsed time is subtracted while the dance runs in reverse.
            long lPosition = m_tsCustomPosition.Ticks + tsElapsed.Ticks * m_iPingPongDirection;

            if ( !m_bLooping )
            {
                // A non-looping dance stops at either end, and its direction is left unchanged.
                lPosition = Math.Max( 0, Math.Min( lLength, lPosition ) );
            }
            else if ( m_CustomAnimation.animationType == AnimationType.Looping )
            {
                // Wraps into [0, length). With a length of 1000, 1100 becomes 100 and -50 becomes
                // 950. Adding the length before the second modulo turns negative remainders
                // positive.
                lPosition = ( lPosition % lLength + lLength ) % lLength;
            }
            else
            {
                // Bounces until the position is back in range, flipping direction on each bounce.
                // With a length of 1000, 1100 becomes 900 running backward, and -50 becomes 50
                // running forward. A step longer than the whole span bounces more than once.
                while ( lPosition < 0 || lPosition > lLength )
                {
                    lPosition = ( lPosition < 0 ) ? -lPosition : 2 * lLength - lPosition;
                    m_iPingPongDirection = -m_iPingPongDirection;
                }
            }
            m_tsCustomPosition = TimeSpan.FromTicks( lPosition );
        }

        //=================================================================================
        public void Update( GameTime gameTime )
        {
            // Negative and zero speeds pass through unchanged, and the custom dance's position
            // arithmetic handles negative steps.
            TimeSpan tsElapsed = TimeSpan.FromTicks( (long)( gameTime.ElapsedGameTime.Ticks * AnimationSpeed ) );

            IList<Matrix> BaseBones;
            if ( m_AnimationSource == AnimationSource.Preset )
            {
                m_PresetAnimation.Update( tsElapsed, m_bLooping );
                BaseBones = m_PresetAnimation.BoneTransforms;
                m_Expression = m_PresetAnimation.Expression;
            }
            else
            {
                UpdateCustomPosition( tsElapsed );
                // Samples every bone at the current position, interpolating between the two
                // nearest frames.
                BaseBones = AnimationTrackEntry.SampleKeyframes( m_CustomAnimation.m_CustomAvatarAnimationDataProcessed, m_tsCustomPosition, FullBoneList.AllBones ).MatrixList;
            }

            // followers dance what the player danced a moment ago
            if ( FollowMode && FollowBoneList != null )
            {
                // The follow pose replaces only the base pose. It still goes through the animation
                // manager below.
                BaseBones = FollowBoneList.MatrixList;
            }

            // A new list is passed, so the manager is not handed the preset's own collection or
            // the follow list's.
            m_AnimationManager.Update( tsElapsed, new List<Matrix>( BaseBones ) );
            // This is the manager's object. GetBoneList hands out a copy, and that copy can serve
            // as another avatar's FollowBoneList.
            m_CurrentBones = m_AnimationManager.CurrentBoneTransforms;
        }

        //=================================================================================
        public void Draw( SpriteBatch spriteBatch )
        {
            // Applies scale first, then rotations about X, Y and Z in radians, then the move to
            // Position, because XNA matrices multiply row vectors left to right.
            m_AvatarRenderer.World = Matrix.CreateScale( Scale ) *
                                     Matrix.CreateRotationX( Rotation.X ) *
                                     Matrix.CreateRotationY( Rotation.Y ) *
                                     Matrix.CreateRotationZ( Rotation.Z ) *
                                     Matrix.CreateTranslation( Position );

            // Draws the pose from the last Update. Draw itself does not advance any animation.
            m_AvatarRenderer.Draw( m_CurrentBones.MatrixList, m_Expression );
        }
    }
}
