// Replacement for the custom avatar animation sample (CustomAvatarAnimation), outside code, written for this
// project from its callers: a clip is a name, a length and keyframes, one per bone per frame. A clip file is
// a small text file of the stand-in's own (see the README):
//   frames <count> <milliseconds per frame>
//   key <frame> <bone> <x> <y> <z>       a bone's translation at a frame; bones not listed are identity
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace CustomAvatarAnimation
{
    public struct AvatarKeyFrame
    {
        public int Bone;
        public TimeSpan Time;
        public Matrix Transform;
    }

    public class CustomAvatarAnimationData
    {
        public CustomAvatarAnimationData(string name, TimeSpan length, List<AvatarKeyFrame> keyframes)
        {
            Name = name;
            Length = length;
            Keyframes = keyframes;
        }

        public string Name { get; private set; }
        public TimeSpan Length { get; private set; }
        public List<AvatarKeyFrame> Keyframes { get; private set; }

        internal static CustomAvatarAnimationData FromText(string szPath)
        {
            int iFrames = 0;
            double dFrameMS = 0;
            Dictionary<long, Matrix> keys = new Dictionary<long, Matrix>();
            foreach (string szLine in File.ReadAllLines(szPath))
            {
                string[] words = szLine.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0 || words[0].StartsWith("#"))
                    continue;

                if (words[0] == "frames")
                {
                    iFrames = int.Parse(words[1], CultureInfo.InvariantCulture);
                    dFrameMS = double.Parse(words[2], CultureInfo.InvariantCulture);
                }
                else if (words[0] == "key")
                {
                    long lFrameAndBone = long.Parse(words[1], CultureInfo.InvariantCulture) * AvatarRenderer.BoneCount + int.Parse(words[2], CultureInfo.InvariantCulture);
                    keys[lFrameAndBone] = Matrix.CreateTranslation(new Vector3(float.Parse(words[3], CultureInfo.InvariantCulture),
                                                                               float.Parse(words[4], CultureInfo.InvariantCulture),
                                                                               float.Parse(words[5], CultureInfo.InvariantCulture)));
                }
                else
                {
                    throw new InvalidDataException(szPath + ": unknown line '" + szLine + "'");
                }
            }

            List<AvatarKeyFrame> keyframes = new List<AvatarKeyFrame>(iFrames * AvatarRenderer.BoneCount);
            for (int iFrame = 0; iFrame < iFrames; iFrame++)
            {
                for (int iBone = 0; iBone < AvatarRenderer.BoneCount; iBone++)
                {
                    Matrix transform;
                    if (!keys.TryGetValue((long)iFrame * AvatarRenderer.BoneCount + iBone, out transform))
                        transform = Matrix.Identity;
                    keyframes.Add(new AvatarKeyFrame { Bone = iBone, Time = TimeSpan.FromMilliseconds(iFrame * dFrameMS), Transform = transform });
                }
            }
            return new CustomAvatarAnimationData(Path.GetFileNameWithoutExtension(szPath), TimeSpan.FromMilliseconds(iFrames * dFrameMS), keyframes);
        }
    }
}
