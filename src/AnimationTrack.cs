using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using CustomAvatarAnimation;


namespace GameStateManagement
{
    /// <summary>
    /// States run from Empty to Playing, then to Queued or CrossFading, back to Playing, and to
    /// Empty when the clip ends. At most one pending clip exists at a time.
    /// </summary>
    class AnimationTrack
    {
        //  This class buffers animations.  It keeps two animation objects alive -- the current one, and the pending one (which may be null )
           
        AnimationTrackEntry m_Current;
        AnimationTrackEntry m_Pending;
        AnimationTrackState m_State;

        float m_fCrossfadeDurationDefault;   //  Used unless we compare the TimeLeft (of current) with the crossfade duration

        //  When we crossfade, we just set this to the duration we want to use (cannot exceed max dur if set by client)
        //    and use TimeSpan.Zero when we start the crossfade
        float m_fCrossfadeDurationCurrent;
        TimeSpan m_CrossfadeElapsed;

        public AnimationTrack(float fCrossfadeDurationDefault )
        {
            m_State = AnimationTrackState.Empty;
            m_fCrossfadeDurationDefault = fCrossfadeDurationDefault ;
        }



        //  Cross fading: need to make sure that our animation update every frame is 
        //    rock solid.  So we do this by storing data about every animation entry in the 
        //    AnimationEntry object.
        public StartAnimationResult StartAnimation( CustomAvatarAnimation.CustomAvatarAnimationData cad, List<int >AffectedBones,
                                        float fFadeInDurationMS, float fFadeOutDurationMS, bool bQueue )
        {
            //  Shouldn't be in a transition -- queued or crossfade
            if(m_State == AnimationTrackState.CrossFading || m_State == AnimationTrackState.Queued)
            {
                // A second start while a clip is pending is refused rather than replacing the
                // pending clip.
                return StartAnimationResult.FailureCurrentlyInCrossfadeOrQueued;
            }

            switch(m_State)
            {
                case AnimationTrackState.Empty:
                {
                    // Starting from Empty, the clip plays at once with only its own fade-in.
                    m_Current = new AnimationTrackEntry(cad, AffectedBones, fFadeInDurationMS, fFadeOutDurationMS);
                    m_State = AnimationTrackState.Playing;
                }
                break;
                case AnimationTrackState.Playing:
                {
                    //  Check If we are using same animation track, in which case we can skip the fade in
                    float fFadeInDurationAdjusted = fFadeInDurationMS;

                    if(bQueue == false)
                    {
                        //  Start the crossfade.  The Pending one gets played immediately
                        m_State = AnimationTrackState.CrossFading;
                        m_CrossfadeElapsed = TimeSpan.Zero;
                        // A crossfade never outlasts the current clip. For example, a 300 ms
                        // default with 120 ms left gives a 120 ms crossfade.
                        m_fCrossfadeDurationCurrent = Math.Min(m_fCrossfadeDurationDefault, m_Current.TimeLeftMS);
                    }
                    else
                    {
                        //  Queue animation -- wait for track to end or until the transition rules kick in
                        m_State = AnimationTrackState.Queued;
                        // A queued repeat of the same clip follows on at its end with identical
                        // motion, so fading in would only dip it.
                        if(HELPER.StringsAreIdenticalI(cad.Name, m_Current.Name))
                        {
                            fFadeInDurationAdjusted = 0.0f;
                        }
                    }

                    m_Pending = new AnimationTrackEntry(cad, AffectedBones, fFadeInDurationAdjusted, fFadeOutDurationMS);
                }
                break;
                case AnimationTrackState.Queued:
                {
                    //  Already handled above
                }
                break;
                case AnimationTrackState.CrossFading:
                {
                    //  Already handled above
                }
                break;
            }
            return StartAnimationResult.Success;
        }

        public float FadeValue
        {
            get
            {
                switch (m_State)
                {
                    case AnimationTrackState.Queued:
                    {
                            return m_Current.CurrentFade;
                    }

                    case AnimationTrackState.Playing:
                    {
                            return m_Current.CurrentFade;
                    }
                    case AnimationTrackState.CrossFading:
                    {
                        //  We add the two ... the inactive will have fadvalue of zero
                        float fAdd = m_Current.CurrentFade + m_Pending.CurrentFade;
                        // The sum is capped at 1 so that two overlapping fades never exceed full
                        // weight.
                        fAdd = Math.Min(fAdd, 1.0f);
                        return fAdd;
                    }
                    case AnimationTrackState.Empty:
                    default:
                    {
                        return 0.0f;
                    }
                }
            }
        }
        public void GetBoneTransformsAndFadeValue(out FullBoneList BoneListOut, out float fFadeValueOut)
        {
            // Empty leaves the list null, so callers must handle a null bone list.
            BoneListOut = null;  //  default

            switch(m_State)
            {
                case AnimationTrackState.Playing:
                case AnimationTrackState.Queued:
                {
                    BoneListOut = m_Current.GetBoneTransforms();
                }
                break;
                case AnimationTrackState.CrossFading:
                {
                    //  Both m_Current and m_Pending are working.
                    //  Blend the two, using the current crossfade value.
                    float fCrossfade = GetCrossFadeValue();
                    FullBoneList FirstList = m_Current.GetBoneTransforms();
                    FullBoneList SecondList = m_Pending.GetBoneTransforms();
                    // The blend covers all bones, not only the bones either clip affects.
                    BoneListOut = FullBoneList.AnimationBlend(FirstList, SecondList, FullBoneList.AllBones, fCrossfade);
                }
                break;
                case AnimationTrackState.Empty:
                break;
            }

            // The fade value always comes from FadeValue, whatever the state.
            fFadeValueOut = FadeValue;           
        }

        public bool IsAnimating
        {
            get
            {
                switch(m_State)
                {
                    case AnimationTrackState.Empty:
                        return false;

                    case AnimationTrackState.Playing:
                        return true;

                    case AnimationTrackState.Queued:
                        return true;


                    case AnimationTrackState.CrossFading:
                        return true;
                }
                return false;
            }
        }
        private float GetCrossFadeValue()
        {
            //  A crossfade begun with no time left is already done
            if (m_fCrossfadeDurationCurrent <= 0.0f)
                return 1.0f;
            // For example, 150 ms elapsed of a 300 ms crossfade gives 0.5.
            float fCrossfade = (float)(m_CrossfadeElapsed.TotalMilliseconds / m_fCrossfadeDurationCurrent);
            fCrossfade = Math.Min(fCrossfade, 1.0f);
            return fCrossfade;
        }

        public void Update(TimeSpan tsVirtualElapsedTime)
        {
            switch(m_State)
            {
                case AnimationTrackState.Empty:
                {
                    return;
                }
                case AnimationTrackState.Playing:
                {
                    m_Current.Update(tsVirtualElapsedTime);

                    //  Check if the animation finished. If it did,
                    //  switch back into empty state
                    if(m_Current.IsPlaying == false)
                    {
                        //  animation isn't playing - stop updating
                        m_Current = null;
                        m_State = AnimationTrackState.Empty;
                    }
                }
                break;
                case AnimationTrackState.Queued:
                {
                    // While queued, only the current clip advances; the pending clip stays at its
                    // start.
                    m_Current.Update(tsVirtualElapsedTime);

                    //  Check if it's the same exact animation -- wait till end
                    if(HELPER.StringsAreIdenticalI(m_Current.Name, m_Pending.Name))
                    {
                        //  Check if we're done playing, transition to m_Current
                        //  We don't check if we're close to time left and more yet, because we want to physically 
                        //       see identical motion.
                        if(m_Current.IsPlaying == false)
                        {
                            m_Current = m_Pending;
                            m_Pending = null;
                            m_State = AnimationTrackState.Playing;
                        }
                    }
                    else
                    {
                        //  check if left over time is past cross-fade always use the default cross-fade here
                        if(m_Current.TimeLeft.TotalMilliseconds <= m_fCrossfadeDurationDefault)
                        {
                            //  Start the crossfade.  The Pending one gets played immediately
                            m_State = AnimationTrackState.CrossFading;
                            m_CrossfadeElapsed = TimeSpan.Zero;
                            m_fCrossfadeDurationCurrent = m_Current.TimeLeftMS;
                        }
                    }
                }
                break;
                case AnimationTrackState.CrossFading:
                {
                    m_Current.Update(tsVirtualElapsedTime);
                    // Both clips advance during the crossfade, so the pending clip is already
                    // partway in when it takes over.
                    m_Pending.Update(tsVirtualElapsedTime);
                    m_CrossfadeElapsed += tsVirtualElapsedTime;

                    //  See if we're done with the cross fade  
                    if(m_CrossfadeElapsed.TotalMilliseconds >= m_fCrossfadeDurationCurrent)
                    {
                        //  crossfade done
                        m_Current = m_Pending;
                        m_Pending = null;
                        m_State = AnimationTrackState.Playing;
                    }
                }
                break;
            }
        }
    }
}
