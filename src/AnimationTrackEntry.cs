using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using CustomAvatarAnimation;

namespace GameStateManagement
{
    /// <summary>
    /// One animation playing on a track: a clip played once over the bones it affects,
    /// fading in at its start and out at its end.
    /// </summary>
    class AnimationTrackEntry
    {
        CustomAvatarAnimationData m_Data;
        List<int> m_AffectedBones;
        float m_fFadeInDurationMS;
        float m_fFadeOutDurationMS;
        TimeSpan m_tsPosition = TimeSpan.Zero;

        public AnimationTrackEntry( CustomAvatarAnimationData cad, List<int> AffectedBones, float fFadeInDurationMS, float fFadeOutDurationMS )
        {
            m_Data = cad;
            m_AffectedBones = AffectedBones;
            m_fFadeInDurationMS = fFadeInDurationMS;
            m_fFadeOutDurationMS = fFadeOutDurationMS;
        }

        public string Name { get { return m_Data.Name; } }
        /// <summary>
        /// A clip plays once and is finished when its position reaches its length.
        /// </summary>
        public bool IsPlaying { get { return m_tsPosition < m_Data.Length; } }
        public TimeSpan TimeLeft { get { return m_Data.Length - m_tsPosition; } }
        public float TimeLeftMS { get { return (float)TimeLeft.TotalMilliseconds; } }

        // 0 to 1 as the clip nears its end
        public float CurrentFadeOut
        {
            get { return FadeRamp( TimeLeftMS, m_fFadeOutDurationMS ); }
        }

        // 0 to 1 after the start, and back to 0 at the end
        public float CurrentFade
        {
            // This is the lower of the fade-in and fade-out ramps. For example, with 200 ms fades,
            // it is 0.5 at 100 ms in, and 0.25 with 50 ms left.
            get { return Math.Min( FadeRamp( (float)m_tsPosition.TotalMilliseconds, m_fFadeInDurationMS ), CurrentFadeOut ); }
        }

        static float FadeRamp( float fMS, float fDurationMS )
        {
            // A zero or negative duration means no fade.
            if ( fDurationMS <= 0 )
                return 1.0f;
            return MathHelper.Clamp( fMS / fDurationMS, 0.0f, 1.0f );
        }

        public void Update( TimeSpan tsVirtualElapsedTime )
        {
            m_tsPosition += tsVirtualElapsedTime;
            // Negative elapsed time can rewind the clip, but never past its start.
            if ( m_tsPosition < TimeSpan.Zero )
                m_tsPosition = TimeSpan.Zero;
        }

        public FullBoneList GetBoneTransforms()
        {
            return SampleKeyframes( m_Data, m_tsPosition, m_AffectedBones );
        }

        /// <summary>
        /// The pose of a clip at a time, for the given bones: the clip holds a keyframe for every bone
        /// of every frame, and between two frames each bone's rotation and translation are interpolated.
        /// </summary>
        public static FullBoneList SampleKeyframes( CustomAvatarAnimationData cad, TimeSpan tsPosition, List<int> Bones )
        {
            List<AvatarKeyFrame> keyframes = cad.Keyframes;
            int iBones = GLOBALS.iAssumedBones;
            // Keyframes are laid out frame by frame, iAssumedBones per frame. Frame spacing comes
            // from bone 0's times in the first two frames.
            int iFrames = keyframes.Count / iBones;

            // A single-frame clip uses a spacing of 1 ms to avoid dividing by zero.
            double dFrameMS = ( iFrames > 1 ) ? ( keyframes[iBones].Time - keyframes[0].Time ).TotalMilliseconds : 1.0;
            // For example, with 33.3 ms frames, 50 ms gives frame 1.5: frames 1 and 2 are blended
            // half and half. Times past the end hold the last frame.
            double dFrame = Math.Max( 0.0, Math.Min( iFrames - 1, tsPosition.TotalMilliseconds / dFrameMS ) );
            int iFrame = (int)dFrame;
            int iNextFrame = Math.Min( iFrame + 1, iFrames - 1 );

            FullBoneList FrameList = new FullBoneList();
            FullBoneList NextFrameList = new FullBoneList();
            // Only the listed bones are filled; the others keep FullBoneList's defaults.
            foreach ( int iBone in Bones )
            {
                FrameList.MatrixList[iBone] = keyframes[iFrame * iBones + iBone].Transform;
                NextFrameList.MatrixList[iBone] = keyframes[iNextFrame * iBones + iBone].Transform;
            }

            return FullBoneList.AnimationBlend( FrameList, NextFrameList, Bones, (float)( dFrame - iFrame ) );
        }
    }
}
