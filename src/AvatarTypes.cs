/*
 * Shared data types for the avatar and menu code: small structs that bundle values which travel
 * together, and enums with explicit numeric values so they can be cast to and from int.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameStateManagement
{
    /// <summary>
    /// Bundles the AvatarFrame constructor's inputs (owner record, specific flag, idle and dance
    /// animations) with a playback speed, so an avatar to add can be passed around as one value.
    /// </summary>
    public struct AVATARTOADD
    {
        public AvatarAndOwner ao;
        public bool bIsSpecific;
        public GenericAnimation gIdle;
        public GenericAnimation gDance;
        public float AnimationSpeed;
    }

    public enum AddAnimationResult
    {
        Added = 0,
        GamerTagNotFound = 1,
    }

    public enum AnimationBodyPartID
    {
        Root = 0,
        Arms = 1,
        Legs = 2,
        Head = 3,
    }

    public enum AnimationCategory
    {
        Short = 0,
        Full = 1,
    }

    public enum AnimationSource
    {
        Preset = 0,
        Custom = 1,
        CustomStack = 2,
    }

    internal enum AnimationTrackState
    {
        Empty = 0,
        Playing = 1,
        Queued = 2,
        CrossFading = 3,
    }

    internal enum AnimationType
    {
        PingPong = 0,
        Looping = 1,
    }

    internal enum AutoOrbitDirection
    {
        Right = 0,
        Left = 1,
    }

    /// <summary>
    /// Values run from 0 to 19 in declaration order with no gaps, so a value cast to int can index
    /// a 20-entry array.
    /// </summary>
    public enum AvatarGenderNeutralAnimationPreset
    {
        Celebrate = 0,
        Clap = 1,
        Angry = 2,
        Confused = 3,
        Cry = 4,
        CheckHand = 5,
        LookAround = 6,
        ShiftWeight = 7,
        Laugh = 8,
        Surpise = 9,
        Yawn = 10,
        Stand0 = 11,
        Stand1 = 12,
        Stand2 = 13,
        Stand3 = 14,
        Stand4 = 15,
        Stand5 = 16,
        Stand6 = 17,
        Stand7 = 18,
        Wave = 19,
    }

    /// <summary>
    /// One bitmap to draw, with its texture, a name, a position and a size.
    /// </summary>
    internal struct BITMAPITEM
    {
        public Texture2D tex;
        public string szName;
        public Vector2 vPos;
        public float fSize;
    }

    /// <summary>
    /// One line of text with its justification and font size.
    /// </summary>
    internal struct CREDITLINE
    {
        public string sz;
        public eFontJustification eJust;
        public float fSize;
    }
}
