using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace GameStateManagement {
    /// <summary>
    /// Loads an animation's sub clips on a worker thread, keeps frames iStartFrame through
    /// iEndFrame across the joined clips, and moves the root keys by slide, offset and rotation.
    /// </summary>
    internal class FullAnimation {
        public FullAnimation(string szContentRoot) {
            this.m_szContentRoot = szContentRoot;
        }

        #region PUBLIC MEMBERS
        public string szName;
        public string szMenuName;
        public string szMenuHelpText;
        public string szCueName;
        public int iNumSubAnimations;
        public AnimationType animationType;
        public int iStartFrame;
        public int iEndFrame;
        public Vector3 vSlide;
        public Vector3 vOffset;
        public Vector3 vRotation;
        public bool bRandomizeRotation;
        public CustomAvatarAnimation.CustomAvatarAnimationData[] m_CustomAvatarAnimationDataLoaded;
        public CustomAvatarAnimation.CustomAvatarAnimationData m_CustomAvatarAnimationDataProcessed;
        public AnimationBodyPartID BodyPart;
        public StickPos StickPos;
        public Buttons Buttons;        
        public bool bIsLoaded;
        #endregion

        #region PRIVATE MEMBERS
        private Thread m_Thread;
        private int m_MyCPUIndex;
        private string m_szContentRoot;
        /// <summary>
        /// Three slots, each tied by index to an entry of m_HWThreadsToUse. At most three loaders
        /// run at once, and the rest poll until a slot frees.
        /// </summary>
        private static bool[] m_bCPUsInUse = new bool[3];
        private static int[] m_HWThreadsToUse = new int[] { 1, 3, 5 };//don't use hardware thread zero!
        #endregion

        public void StartLoadAndProcessDataThread() {
            // Readers must wait for bIsLoaded. It becomes true only after processing finishes on
            // the worker thread.
            this.bIsLoaded = false;

            m_Thread = null;
            m_MyCPUIndex = -1;

            this.m_Thread = new Thread(this.ThreadProc);
            this.m_Thread.Name = "Animation Data Loading Thread";
            this.m_Thread.Priority = ThreadPriority.Normal;
            this.m_Thread.Start();
        }

        void ThreadProc() {
            // A slot is claimed under the lock. The 50 ms sleep runs on every pass, including the
            // one that claims a slot.
            while (this.m_MyCPUIndex == -1) {
                lock (m_bCPUsInUse) {
                    for (int i = 0; i < m_bCPUsInUse.Length; i++) {
                        if (!m_bCPUsInUse[i]) {
                            m_bCPUsInUse[i] = true;
                            this.m_MyCPUIndex = i;
                            break;
                        }
                    }
                }
                Thread.Sleep(50);//check again in a little bit..
            }

            Thread.CurrentThread.SetProcessorAffinity(new int[] { m_HWThreadsToUse[this.m_MyCPUIndex] });//attach to hw thread, but let still OS scheduler schedule on correct core

            this.LoadAnimationData(m_szContentRoot);
            this.ProcessAnimationData();

            // Frees the slot so a waiting loader can claim it.
            m_bCPUsInUse[this.m_MyCPUIndex] = false;

            this.bIsLoaded = true;
        }

        private void LoadAnimationData(string szContentRootPath) {
            Timer timer = new Timer();
            this.m_CustomAvatarAnimationDataLoaded = new CustomAvatarAnimation.CustomAvatarAnimationData[this.iNumSubAnimations];

            // A single sub clip loads by its bare name. Several load as name0, name1 and so on,
            // with no separator.
            string szFileBase = szContentRootPath + "\\" + this.szName;
            if (this.iNumSubAnimations == 1) {
                this.m_CustomAvatarAnimationDataLoaded[0] = GLOBALS.ContentManager.Load<CustomAvatarAnimation.CustomAvatarAnimationData>(szFileBase);
            } else {
                for (int i = 0; i < this.iNumSubAnimations; i++) {
                    timer.Start();

                    this.m_CustomAvatarAnimationDataLoaded[i] = GLOBALS.ContentManager.Load<CustomAvatarAnimation.CustomAvatarAnimationData>(szFileBase + i);

                }//end loop through sub animations
            }//end if multiple sub animations
        }//end function LoadAnimationData

        [System.Diagnostics.Conditional("DEBUG")]
        public void Log(int iLevel) {
        }//end function Log

        [System.Diagnostics.Conditional("VALIDATE_KEYFRAMES")]
        void ValidateKeyFrames() {
            TimeSpan tsDuration = GetKeyframeDuration();
            TimeSpan tsInaccuracy = new TimeSpan(0);

            int numDataSets = this.m_CustomAvatarAnimationDataLoaded.Length;
            for (int l = 0; l < numDataSets; l++) {
                CustomAvatarAnimation.CustomAvatarAnimationData data = this.m_CustomAvatarAnimationDataLoaded[l];

                // Keyframes come in blocks of iAssumedBones (71), one block per frame. Frame n
                // occupies indices 71n to 71n + 70.
                for (int k = 0; k < data.Keyframes.Count - GLOBALS.iAssumedBones; k += GLOBALS.iAssumedBones) {
                    TimeSpan timeDiff = data.Keyframes[k + GLOBALS.iAssumedBones].Time - data.Keyframes[k].Time;
                    tsInaccuracy = tsDuration - timeDiff;
                }
                TimeSpan diff = data.Keyframes[GLOBALS.iAssumedBones].Time - data.Keyframes[0].Time;
            }//end loop through all animations
        }

        TimeSpan GetKeyframeDuration() {
            // The sample interval is read only from the first sub clip, which needs at least 72
            // keyframes. Every clip is assumed to share that rate.
            List<CustomAvatarAnimation.AvatarKeyFrame> keyframes = this.m_CustomAvatarAnimationDataLoaded[0].Keyframes;//check first animation keyframes

            TimeSpan tsDuration = keyframes[GLOBALS.iAssumedBones].Time - keyframes[0].Time;//grab first two keyframes and subtract, this is the duration between each sample

            return tsDuration;
        }

        /// <summary>
        /// Sets every CenterHead key to identity.
        /// </summary>
        void HackBones(List<CustomAvatarAnimation.AvatarKeyFrame> keyframes) {
            int numKF = keyframes.Count;
            for (int i = 0; i < numKF; i++) {
                CustomAvatarAnimation.AvatarKeyFrame temp = keyframes[i];
                if (temp.Bone == (int)AnimationBone.CenterHead) {
                    temp.Transform = Matrix.Identity;
                    keyframes[i] = temp;
                }
            }
        }

        void ProcessSlideAndOffset(Vector3 vSlide, Vector3 vOffset, List<CustomAvatarAnimation.AvatarKeyFrame> keyframes, TimeSpan tsDuration) {
            //apply offset in one go, since it's linear
            float fInterp = 0;
            Vector3 vSlideToApply = new Vector3();
            // The offset is divided by fAvatarScale (4). For example, (0, 0, 8) becomes (0, 0, 2).
            Matrix mOffset = Matrix.CreateTranslation(vOffset / GLOBALS.fAvatarScale);//scale down offset to match our scaled model

            Matrix mRotation = Matrix.CreateRotationY(this.vRotation.Y);

            int count = keyframes.Count;
            for (int i = 0; i < count; i++) {
                CustomAvatarAnimation.AvatarKeyFrame temp = keyframes[i];
                // Only Root keys are moved. Every other bone is left untouched.
                if (temp.Bone == (int)AnimationBone.Root) { //offset and slide are applied at the root of the of the animation
                    //lerp key
                    fInterp = (float)(temp.Time.TotalMilliseconds / tsDuration.TotalMilliseconds);
                    // A key at 1000 ms of a 4000 ms total gives 0.25, then 0.0625 after the scale.
                    // A slide of (0, 0, 16) then becomes (0, 0, 1).
                    fInterp = fInterp / GLOBALS.fAvatarScale;//our model ranges from 0 to 10. figure out how much to move the scaled skeleton to compensate. must be scaled.

                    //slide
                    vSlideToApply.X = vSlide.X * fInterp;
                    vSlideToApply.Y = vSlide.Y * fInterp;
                    vSlideToApply.Z = vSlide.Z * fInterp;

                    Matrix mSlide = Matrix.CreateTranslation(vSlideToApply);

                    // Order matters. With XNA's row vectors, the key is rotated about Y first and
                    // then translated, so the slide and offset are not rotated. Only vRotation.Y
                    // is used.
                    temp.Transform = temp.Transform * mRotation;
                    temp.Transform = temp.Transform * mSlide;
                    temp.Transform = temp.Transform * mOffset;

                    keyframes[i] = temp;
                }

            }//end loop through all keyframes
        }//end function ProcessSlideAndOffset

        void ProcessAnimationData() {
            Timer timer = new Timer();
            TimeSpan tsDuration = this.GetKeyframeDuration();

            int numDataSets = this.m_CustomAvatarAnimationDataLoaded.Length;

            List<CustomAvatarAnimation.AvatarKeyFrame> keysToKeep = new List<CustomAvatarAnimation.AvatarKeyFrame>();

            TimeSpan accumTime = new TimeSpan(0);

            int overallKeyframeCounter = 0;

            TimeSpan firstFrameOffset = new TimeSpan(0);

            // Frames are inclusive. Start 2 and end 4 give indices 142 through 71 × 4 + 70 = 354.
            int iStartIndex = GLOBALS.iAssumedBones * this.iStartFrame;
            int iEndIndex = GLOBALS.iAssumedBones * this.iEndFrame + (GLOBALS.iAssumedBones - 1);

            for (int l = 0; l < numDataSets; l++) {
                CustomAvatarAnimation.CustomAvatarAnimationData data = this.m_CustomAvatarAnimationDataLoaded[l];

                //find frames we want to keep
                for (int k = 0; k < data.Keyframes.Count; k++) {
                    bool bKeep = true;
                    // The counter runs across all sub clips, so the frame range applies to the
                    // joined animation, not to each clip.
                    if (overallKeyframeCounter < iStartIndex)
                        bKeep = false;
                    if (overallKeyframeCounter > iEndIndex)
                        bKeep = false;

                    if (bKeep) {
                        CustomAvatarAnimation.AvatarKeyFrame aframe = data.Keyframes[k];
                        //record the time of the first kept frame; it is subtracted from the kept frames of its sub clip so the clip starts at zero
                        if (overallKeyframeCounter == iStartIndex) {
                            firstFrameOffset = aframe.Time;
                        }

                        var aframeOut = new CustomAvatarAnimation.AvatarKeyFrame();
                        aframeOut.Bone = aframe.Bone;
                        aframeOut.Time = aframe.Time;
                        // Each kept key is placed after the earlier kept output, less the time of
                        // the first kept frame.
                        aframeOut.Time += accumTime;
                        aframeOut.Time -= firstFrameOffset;
                        aframeOut.Transform = aframe.Transform;

                        keysToKeep.Add(aframeOut);
                    }

                    overallKeyframeCounter++;
                }//end check keyframes

                if (keysToKeep.Count > 0) {
                    // The next clip starts one interval after the last kept key. For example, a
                    // last key at 2.000 s at 30 samples per second puts the next clip at about
                    // 2.033 s.
                    accumTime = keysToKeep[keysToKeep.Count - 1].Time + tsDuration;//adjust accumulated duration for next subclip
                    firstFrameOffset = new TimeSpan(0);//accumTime already has it taken off
                }
            }//end loop through all animations

            // accumTime is used as the total length, which is the last kept time plus one
            // interval.
            ProcessSlideAndOffset(this.vSlide, this.vOffset, keysToKeep, accumTime);


            HackBones(keysToKeep);
            this.m_CustomAvatarAnimationDataProcessed = new CustomAvatarAnimation.CustomAvatarAnimationData(this.szName, accumTime, keysToKeep);
            this.m_CustomAvatarAnimationDataLoaded = null;//don't need it anymore
        }//end function ProcessAnimationData
    }//end class FullAnimation
}//end namespace
