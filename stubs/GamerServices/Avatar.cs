// Stand-in for XNA Game Studio 3.1 avatars (Microsoft.Xna.Framework.GamerServices), written for this project.
// A description is 1021 raw bytes whose first byte is the body type; the renderer has a skeleton of 71 bones of
// the stand-in's own, each parent before its children; preset animations are identity poses with a length.
// Drawing an avatar counts it once in the frame's "avatars: D drawn, M moving" line, moving when its bone
// transforms differ from its draw in an earlier frame.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum AvatarBodyType
    {
        Female,
        Male,
    }

    public class AvatarDescription
    {
        const int iDescriptionSize = 1021;
        static readonly Random s_Random = new Random();

        public AvatarDescription(byte[] data)
        {
            Description = data;
        }

        public byte[] Description { get; private set; }

        public bool IsValid
        {
            get { return Description != null && Description.Length == iDescriptionSize && Description[0] <= (byte)AvatarBodyType.Male; }
        }

        public AvatarBodyType BodyType { get { return (AvatarBodyType)Description[0]; } }

        public static AvatarDescription CreateRandom()
        {
            byte[] data = new byte[iDescriptionSize];
            lock (s_Random)
                s_Random.NextBytes(data);
            data[0] = (byte)(data[0] % 2);
            return new AvatarDescription(data);
        }
    }

    // the stand-in's skeleton, parents before children
    public enum AvatarBone
    {
        Root, BackLower, HipLeft, HipRight, BackUpper, KneeLeft, KneeRight, Neck, ClavicleLeft, ClavicleRight,
        AnkleLeft, AnkleRight, Head, ShoulderLeft, ShoulderRight, ToeLeft, ToeRight, Jaw, EyeLeft, EyeRight,
        EyebrowLeft, EyebrowRight, ElbowLeft, ElbowRight, ShoulderTwistLeft, ShoulderTwistRight, WristLeft, WristRight, ForeTwistLeft, ForeTwistRight,
        PropLeft, PropRight,
        ThumbLeft1, IndexLeft1, MiddleLeft1, RingLeft1, LittleLeft1, ThumbLeft2, IndexLeft2, MiddleLeft2, RingLeft2, LittleLeft2,
        ThumbLeft3, IndexLeft3, MiddleLeft3, RingLeft3, LittleLeft3,
        ThumbRight1, IndexRight1, MiddleRight1, RingRight1, LittleRight1, ThumbRight2, IndexRight2, MiddleRight2, RingRight2, LittleRight2,
        ThumbRight3, IndexRight3, MiddleRight3, RingRight3, LittleRight3,
        LipUpper, LipLower, LipCornerLeft, LipCornerRight, EyelidLeft, EyelidRight, CheekLeft, CheekRight, Nose,
    }

    public enum AvatarAnimationPreset
    {
        Celebrate,
        Clap,
        Wave,
        Stand0,
        Stand1,
        Stand2,
        Stand3,
        Stand4,
        Stand5,
        Stand6,
        Stand7,
    }

    public struct AvatarExpression
    {
    }

    public class AvatarRenderer
    {
        internal const int BoneCount = 71;

        static readonly int[] s_ParentBones =
        {
            -1, 0, 0, 0, 1, 2, 3, 4, 4, 4,
            5, 6, 7, 8, 9, 10, 11, 12, 12, 12,
            12, 12, 13, 14, 13, 14, 22, 23, 22, 23,
            26, 27,
            26, 26, 26, 26, 26, 32, 33, 34, 35, 36,
            37, 38, 39, 40, 41,
            27, 27, 27, 27, 27, 47, 48, 49, 50, 51,
            52, 53, 54, 55, 56,
            12, 17, 12, 12, 18, 19, 12, 12, 12,
        };

        Matrix[] m_LastDrawnBones;
        int m_iFrameDrawn = -1;

        /// <summary>
        /// The description is ignored, so every renderer gets the same fixed skeleton and can draw
        /// at once. XNA's renderer loads the avatar the description defines and reports its
        /// progress in State.
        /// </summary>
        public AvatarRenderer(AvatarDescription avatarDescription)
        {
            ParentBones = new ReadOnlyCollection<int>(s_ParentBones);
        }

        public ReadOnlyCollection<int> ParentBones { get; private set; }
        public Matrix World { get; set; }
        public Matrix View { get; set; }
        public Matrix Projection { get; set; }
        public Vector3 AmbientLightColor { get; set; }
        public Vector3 LightColor { get; set; }
        public Vector3 LightDirection { get; set; }

        // an avatar drawn again in the same frame is counted once
        public void Draw(IList<Matrix> bones, AvatarExpression expression)
        {
            GraphicsDevice device = GraphicsDevice.Current;
            if (m_iFrameDrawn == device.FrameNumber)
                return;
            m_iFrameDrawn = device.FrameNumber;

            bool bMoving = m_LastDrawnBones != null && !bones.SequenceEqual(m_LastDrawnBones);
            m_LastDrawnBones = bones.ToArray();
            device.DrawAvatar(bMoving);
        }
    }

    public class AvatarAnimation
    {
        static readonly ReadOnlyCollection<Matrix> s_IdentityPose = Enumerable.Repeat(Matrix.Identity, AvatarRenderer.BoneCount).ToList().AsReadOnly();

        public AvatarAnimation(AvatarAnimationPreset animationPreset)
        {
            // Every preset gets a made-up length of 2, 3 or 4 seconds from its index modulo 3. For
            // example, Wave (index 2) gives 4 s and Stand0 (index 3) gives 2 s. XNA's presets have
            // the lengths of their authored clips.
            Length = TimeSpan.FromSeconds(2 + (int)animationPreset % 3);
        }

        public TimeSpan Length { get; private set; }
        public TimeSpan CurrentPosition { get; set; }
        public ReadOnlyCollection<Matrix> BoneTransforms { get { return s_IdentityPose; } }
        public AvatarExpression Expression { get { return new AvatarExpression(); } }

        public void Update(TimeSpan elapsedAnimationTime, bool loop)
        {
            TimeSpan tsPosition = CurrentPosition + elapsedAnimationTime;
            if (loop)
                tsPosition = TimeSpan.FromTicks((tsPosition.Ticks % Length.Ticks + Length.Ticks) % Length.Ticks);
            else if (tsPosition > Length)
                tsPosition = Length;
            else if (tsPosition < TimeSpan.Zero)
                tsPosition = TimeSpan.Zero;
            CurrentPosition = tsPosition;
        }
    }
}
