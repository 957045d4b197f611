using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Net;

namespace GameStateManagement
{
    /// <summary>
    /// 
    /// THIS SUBCLASS OF SCENEMANAGER WILL BECOME THE KEY CLASS FOR THE EVENTUAL
    /// DANCING GAME WHICH WILL BE CONVERTED TO.
    /// </summary>

    class SceneManagerDance : SceneManagerBase
    {
        /// <summary>
        /// constants
        /// </summary>
        private readonly int RANDOM = -1;
        /// <summary>
        /// Shares -1 with RANDOM. ALL selects every avatar in the Set/Start methods; RANDOM passed
        /// to FigureOutAvatarPositionsAndPlace skips random placement.
        /// </summary>
        private readonly int ALL = -1;

        /// <summary>
        /// 
        /// FOR EVERY PLAYER AVATAR THERE ARE OTHER AVATARS THAT EITHER FOLLOW OR
        /// MIMIC THE PLAYER AVATARS.  THIS VARIABLE SAYS IF WE ARE FOLLOWING OR
        /// NOT.   SEE BELOW...
        /// </summary>


        private bool m_bFollowMode = false;

        /// <summary>
        /// 
        /// IN FOLLOW MODE, N AVATARS FOLLOW (NOT MIMIC - IE THEY CAN TOUCH, HUG, TEASE)
        /// M PLAYER AVATARS.  N > M.
        /// 
        /// IN FOLLOW MODE , LOOKBACK AMOUNTS DICTATE THE TIME DELAY BETWEEN
        /// THE PLAYER AVATAR MIMICKING AND SOLO AVATAR FOLLOWING (I.E.
        /// SOLO AVATARS ARE NOT MIMICKING).  SEE BELOW FOR MIMICKING.
        /// </summary>


        private int[] m_iLookBackAmounts;/// <summary>
        /// 
        /// THESE ARE THE QUEUES HOLDING THE AVATAR BONE MOVEMENTS (NEEDED FOR FOLLOWING)
        /// </summary>


        private Queue<FullBoneList>[] m_BoneListQueues;
        private int[] m_iFollowAssignments;

        public SceneManagerDance(string szSceneListFile)
            : base(szSceneListFile)
        {
            UpdateLightingManagerWithAvatars();
            m_BoneListQueues = new Queue<FullBoneList>[4];
            NewQueues();
        }

        private void NewQueues()
        {
            for (int i = 0; i < 4; i++)
            {
                m_BoneListQueues[i] = new Queue<FullBoneList>(GLOBALS.iQueueSize);
            }
        }
        private void ClearQueues()
        {
            for (int i = 0; i < 4; i++)
            {
                m_BoneListQueues[i].Clear();
            }
        }     
        private void EnqueueBonelist(int iPlayer, FullBoneList boneList)
        {
            // iPlayer must be 0..3. At capacity the oldest entry is dropped, so each queue holds
            // at most iQueueSize entries.
            if (m_BoneListQueues[iPlayer].Count == GLOBALS.iQueueSize)
                m_BoneListQueues[iPlayer].Dequeue();
            m_BoneListQueues[iPlayer].Enqueue(boneList);
        }
        private void DestroyFollowAssignments()
        {
            m_iFollowAssignments = null;
        }

        /// <summary>
        /// FAcing -z (our forward).
        /// M[]
        /// QUE[] is an AVATAR / MOVEMENT sequence. that is we have a queue of avatar/movement paris
        /// QUE[0] does not necessarily hold more AVATARS than other QUES.
        /// From a list of m_iLookBackAmounts, for every avatar we randomly assign
        /// a depth among the lastest X movements.
        /// We also randomly assign each avatar to one of the queues.
        /// An avatar will then choose the movement in the queue for each stage.
        /// That is, avatar 1 is tied to Que A   Que A gives the last move ment to Avatar
        /// At the next frame Queue gives the next to Avatar
        /// BUt if queue a has 5 elements and queue b 10 then Avatar 1 will followAvatar along 
        /// IN BOTH CASES WE USE THE QUEUE!
        /// WE ONLY CHOOSE THE QUEUE ONCE WE THEN USE THE QUEUE CHOSEN!
        /// </summary>
        private void MakeFollowAssignmentsBasedOnPosition()
        {
            // sadly, I am converting the array into a list, which then sucks elements
            // out of one list into the m_iFollowAssignments array.
            int iPlayerAvatars = NumPlayerAvatars();

            // Sorts by descending X; the index is kept in the key because SortedList.Add throws on
            // a duplicate key. Avatars are then cut into equal bands, one per player. With 8
            // avatars and 2 players, ranks 0–3 get queue 0 and ranks 4–7 get queue 1. Results lie
            // in 0..players-1, and all are 0 when there are no players. Player avatars are laid
            // out in descending X too, so queue 0 (first player in the list) feeds the avatars
            // with the largest X.
            m_iFollowAssignments = new int[m_AvatarFrame.Count];
            // keyed on the index too, as two avatars may stand at the same X
            SortedList<(float, int), int> list = new SortedList<(float, int), int>();
            for (int i = 0; i < m_AvatarFrame.Count; i++)
                list.Add((-m_AvatarFrame[i].AvatarPosition.m_v.X, i), i);
            for (int i = 0; i < list.Count; i++)
            {
                int ic = list.Values[i];
                m_iFollowAssignments[ic] = i * iPlayerAvatars / list.Count;
            }
        }
        private int NumPlayerAvatars() {
            int iPlayerAvatars = 0;
            foreach (AvatarFrame afscan in m_AvatarFrame)
                if (afscan.AvatarAndOwner.IsPlayerAvatar())
                    iPlayerAvatars++;
            return iPlayerAvatars;
        }

        /// <summary>
        /// turns on "completely free style" where the avatars completely control themselves
        /// and all supporting mechanisms must be set up.
        /// </summary>
        public void TurnOnFreestyle(bool bFollowMode, SpriteBatch spriteBatch)
        {
            if (!m_bFreeStyle)
            {
                m_bFollowMode = bFollowMode;
                // Order matters: positions must be final before
                // MakeFollowAssignmentsBasedOnPosition sorts by X, so it runs last.
                RandomlyPlaceNonPlayerAvatarsOnScreenInFollowMode();
                StompInPlayerAvatars(spriteBatch,false);
                SetZeroRotationsOnAllAvatars();
                if (m_bFollowMode)
                {
                    // Indexed by list position, so the array is only valid for the avatar list as
                    // it stands now. Player entries are never read.
                    m_iLookBackAmounts = new int[m_AvatarFrame.Count];
                    for (int i = 0; i < m_iLookBackAmounts.Length; i++)
                    {
                        // Next(iDiff) yields 0..iDiff-1, so lookback lies in
                        // iMinDepth..iQueueSize-1. For example, queue 30 and min 5 give 5..29.
                        int iDiff = GLOBALS.iQueueSize - GLOBALS.iMinDepth;
                        m_iLookBackAmounts[i] = HELPER.m_Random.Next(iDiff) + GLOBALS.iMinDepth;
                    }
                }
                foreach (AvatarFrame af in m_AvatarFrame)
                    if (!af.AvatarAndOwner.IsPlayerAvatar())
                        af.FollowMode = true;
           
                MakeFollowAssignmentsBasedOnPosition();
                m_bFreeStyle = true;
            }
        }

        /// <summary>
        /// turns off "completely free style" mode and necessitates that
        /// the game be fully in control of the avatars.
        /// </summary>
        public void TurnOffFreestyle()
        {
            if (m_bFreeStyle)
            {
                // Queues are cleared so the next freestyle session does not replay old player
                // movement.
                ClearQueues();
                RemovePlayerAvatars();
                RandomlyPlaceAvatarsOnScreenAnywhere();
                m_iLookBackAmounts = null;
                m_bFollowMode = false;
                foreach (AvatarFrame af in m_AvatarFrame)
                    af.FollowMode = false;
                DestroyFollowAssignments();
                m_bFreeStyle = false;
                // Null makes CheckSignInChanges do nothing until StompInPlayerAvatars runs again.
                m_bCurrentSignedInPlayers = null;
            }
        }


        /// <summary>
        /// Since the Animation Manager is private we must go through the SceneManager
        /// in performing all actions with the manager.
        /// </summary>
        /// <returns>An AddAnimationResult value is returned if the gamertag is found and the action
        /// performed or not</returns>
        public AddAnimationResult StartAnimationInAnimationManager(string szGamerTag,
            GenericAnimation g, bool bQueue)
        {
            AddAnimationResult iReturnValue = AddAnimationResult.GamerTagNotFound;
            foreach (AvatarFrame af in m_AvatarFrame)
                if (HELPER.StringsAreIdenticalI(af.AvatarAndOwner.m_szGamerTagOwner, szGamerTag))
                {
                    af.StartAnimationInAnimationManager(g, bQueue);
                    iReturnValue = AddAnimationResult.Added;
                    break;
                }
            return iReturnValue;
        }

        /// <summary>
        /// This function really performs the addition of the multiple avatars, and tells the dancer
        /// wheather the avatars are player avatars.  The caller ensures by placing avatars in
        /// GLOBALS max range that there will be enought slots to hold the avatars.
        /// **********
        /// The caller is responsible for knowing the order of new avatars in case they are player avatars
        /// because the player avatars must be in slots 1-4, and all slots AFTER the first avatar added
        /// are reposistioned to be player avatars.
        /// </summary>
        private void ReallyAddMultipleAvatars(SpriteBatch spriteBatch, AVATARTOADD[] AvatarToAdd,
            bool bPlayerAvatars)
        {
            // The creator's array is indexed in step with AvatarToAdd, so it must be at least as
            // long.
            AvatarFrame[] af = HELPAVATARFRAMECREATOR.AvatarFrameCreator(
                spriteBatch,
                AvatarToAdd,
                GLOBALS.bAllowedThreads);
            // Added avatars form a block at the end of the list starting here. Player layout
            // relies on that block.
            int iStartIndex = m_AvatarFrame.Count;
            for (int i = 0; i < AvatarToAdd.Length; i++)
            {
                m_AvatarFrame.Add(af[i]);                            
                // position all NON-player avatars here.
                if (!bPlayerAvatars)
                    FigureOutAvatarPositionsAndPlace(m_AvatarFrame.Count - 1);
            }
            // position all PLAYER avatars here at their proper spots and in order.
            if (bPlayerAvatars)
                FigureOutAvatarPositionsAndPlacePlayerAvatars(iStartIndex, AvatarToAdd.Length);
            UpdateLightingManagerWithAvatars();
        }
        /// <summary>
        /// THe Manager takes up the burden of repositioning avatars once this is completed.
        /// </summary>
        public RANGE AddMultipleAvatars(SpriteBatch spriteBatch, int iCount,
            AvatarDescription ad, GenericAnimation? gDance)
        {
            int iReturnValue = m_AvatarFrame.Count;
            AVATARTOADD[] avatartoadd = new AVATARTOADD[iCount];
            for (int i = 0; i < iCount; i++)
            {
                avatartoadd[i].bIsSpecific = true;
                if (ad == null)
                    avatartoadd[i].ao = HELPAVATAR.GetRandomAvatarAndOwner();
                else
                    avatartoadd[i].ao = HELPAVATAR.GetAvatarAndOwner(ad);
                avatartoadd[i].gIdle = new GenericAnimation(HELPER.GetRandomStandAnimation(), true);
                if (!gDance.HasValue)
                    avatartoadd[i].gDance = new GenericAnimation(HELPER.GetRandomDanceAnimationString(false), true);
                else
                    avatartoadd[i].gDance = gDance.Value;
                avatartoadd[i].AnimationSpeed = m_fAnimationSpeed;
            }
            ReallyAddMultipleAvatars(spriteBatch, avatartoadd, false);
            // Inclusive range: adding 3 to 5 existing avatars returns 5..7. A count of 0 returns
            // (n, n-1).
            return new RANGE(iReturnValue, iReturnValue + iCount - 1);
        }

        private void MakeNonPlayerAvatarsFollow()
        {
            if (m_bFollowMode)
            {
                for (int i = 0; i < m_AvatarFrame.Count; i++)
                    if (!m_AvatarFrame[i].AvatarAndOwner.IsPlayerAvatar())
                    {
                        // pick the amount to look back in time.  queues are updated so we
                        // are looking at partipantXYZ's movements
                        int iLookBackToGetToFrame = m_iLookBackAmounts[i];
                        // if the dancer has at least one frame of data then we
                        // have some for him to copy.
                        int iAssign = m_iFollowAssignments[i];
                        // Queue order is oldest first, so the newest entry sits at Count-1. With
                        // 10 frames and lookback 3, index 6 is used, the fourth newest. Until the
                        // queue holds more entries than the lookback, the follower keeps its
                        // previous FollowBoneList.
                        int iCountQue = m_BoneListQueues[iAssign].Count;
                        // frames we have min 0.  iCountQue is current.
                        // we want 0/1/2.  0/5 we need iLookBack = 0
                        // 0/0 we need iLookBack is 0 !        
                        if (iLookBackToGetToFrame < iCountQue)
                            m_AvatarFrame[i].FollowBoneList =
                                m_BoneListQueues[iAssign].ToArray()[iCountQue - 1 - iLookBackToGetToFrame];
                    }
            }  
        }

        /// <summary>
        /// A queue index is the avatar's rank among player avatars in list order, not its
        /// PlayerIndex. That matches the follow assignments. At most four player avatars may be in
        /// the list. This runs every Update, even outside freestyle.
        /// </summary>
        public void StorePlayerAvatarsMovements()
        {
            int iPlayerCount = 0;
            for (int i = 0; i < m_AvatarFrame.Count; i++)
                if (m_AvatarFrame[i].AvatarAndOwner.IsPlayerAvatar())
                {
                    EnqueueBonelist(iPlayerCount, m_AvatarFrame[i].GetBoneList());
                    iPlayerCount++;
                }
        }

        public void StompInPlayerAvatars(SpriteBatch spriteBatch, bool bRemoveAvatarsNearPlayers)
        {
            List<AVATARTOADD> av = new List<AVATARTOADD>();
            m_bCurrentSignedInPlayers = new bool[4];
            for (int i = 0; i < 4; i++)
            {
                AvatarAndOwner ao = HELPAVATAR.GetAvatarAndOwner((PlayerIndex)i);
                if (ao != null)
                {
                    AVATARTOADD avt;
                    avt.ao = HELPAVATAR.GetAvatarAndOwner((PlayerIndex)i);
                    avt.bIsSpecific = true;
                    avt.gIdle = new GenericAnimation(HELPER.GetRandomStandAnimation(), true);
                    // Dance equals idle, so player avatars start standing.
                    avt.gDance = avt.gIdle;
                    avt.AnimationSpeed = this.m_fAnimationSpeed;
                    av.Add(avt);
                    m_bCurrentSignedInPlayers[i] = true;
                } else {
                    m_bCurrentSignedInPlayers[i] = false;
                }
            }
            // we assume that there is room to shove them in. we might have to remove
            // avatars to make room.
            if (m_AvatarFrame.Count + av.Count > GLOBALS.iMaxAvatarsOnScreen)
            {
                int iDistance = m_AvatarFrame.Count + av.Count - GLOBALS.iMaxAvatarsOnScreen;
                m_AvatarFrame.RemoveRange(m_AvatarFrame.Count - iDistance, iDistance);
            }
            ReallyAddMultipleAvatars(spriteBatch, av.ToArray(), true);
        }

        public void RemovePlayerAvatars()
        {
            for (int i = 0; i < m_AvatarFrame.Count; i++)
            {
                if (m_AvatarFrame[i].AvatarAndOwner.IsPlayerAvatar())
                {
                    m_AvatarFrame.RemoveAt(i);
                    // Steps back so the element that moved into the freed slot is checked too.
                    i--;
                }
            }
            UpdateLightingManagerWithAvatars();
        }

        public bool RemoveAllAvatars()
        {
            m_AvatarFrame.Clear();
            UpdateLightingManagerWithAvatars();
            return true;
        }
        private void SetZeroRotationsOnAllAvatars()
        {
            foreach (AvatarFrame af in m_AvatarFrame)
                af.SetZeroRotation();
        }

      
        public int TotalAvatars {
            get
            {
                return m_AvatarFrame.Count;
            }
        }

        public List<string> GetAvatarNamesForMenu()
        {
            List<string> listReturnValue = new List<string>();
            foreach (AvatarFrame af in m_AvatarFrame)
                listReturnValue.Add(af.AvatarAndOwner.m_szGamerTagOwner);
            return listReturnValue;
        }

        /// <summary>
        /// Skips null entries and the avatar itself. Distance is full 3D.
        /// </summary>
        private bool IsTooCloseToExistingAvatar(int iThisAvatar, Vector3 v, float fRadius)
        {
            for (int i = 0; i < m_AvatarFrame.Count; i++)
            {
                if ((m_AvatarFrame[i] != null) && (i != iThisAvatar))
                    if ((v - m_AvatarFrame[i].Position).Length() < fRadius)
                        return true;
            }            
            return false;
        }

        public bool RandomlyPlaceAnAvatarOnScreenFollowMode(int iThisAvatar)
        {
            Vector3 v = new Vector3();
            bool bPlaceSuccess = false;
            // Widths grow from W/4 by 1.3× up to 2W, 8 widths. Each is tried at radius 2r and then
            // r, with 50 tries each, so at most 800 attempts. X is centred on 0, and Z is kept
            // between the follow-mode front and back.
            for (double d = GLOBALS.fAvatarArenaWidth / 4; d <= 2 * GLOBALS.fAvatarArenaWidth && !bPlaceSuccess; d *= 1.3)
            {
                for (float f = 2 * GLOBALS.fAvatarBubbleRadiusPackedInBack; f >= GLOBALS.fAvatarBubbleRadiusPackedInBack && !bPlaceSuccess; f /= 2)
                {
                    for (int i = 0; i < 50 && !bPlaceSuccess; i++)
                    {
                        v.X = (float)(HELPER.m_Random.NextDouble() * d - d / 2);
                        v.Y = 0;
                        v.Z = HELPER.GetRandomFloatWithinBounds(GLOBALS.fFollowModeFront, GLOBALS.fFollowModeBack);
                        if (!IsTooCloseToExistingAvatar(iThisAvatar, v, f))
                        {
                            bPlaceSuccess = true;
                            break;
                        }
                    }
                }
            }
            // On failure the avatar keeps its old position.
            if (!bPlaceSuccess)
                return false;
          
            m_AvatarFrame[iThisAvatar].SetPosition(new AvatarPosition(v,GLOBALS.fAvatarScale));
            return true;   
        }

        public bool RandomlyPlaceAnAvatarOnScreenAnywhere(int iThisAvatar)
        {
            Vector3 v = new Vector3();
            bool bPlaceSuccess = false;
            // The same search capped at the arena width: 6 widths, at most 600 attempts. Z is
            // random like X.
            for (double d = GLOBALS.fAvatarArenaWidth / 4; d <= GLOBALS.fAvatarArenaWidth && !bPlaceSuccess; d *= 1.3)
            {
                for (float f = 2 * GLOBALS.fAvatarBubbleRadius; f >= GLOBALS.fAvatarBubbleRadius && !bPlaceSuccess; f /= 2)
                {
                     for (int i = 0; i < 50 && !bPlaceSuccess; i++)
                    {
                        v.X = (float)(HELPER.m_Random.NextDouble() * d - d / 2);
                        v.Y = 0;
                        v.Z = (float)(HELPER.m_Random.NextDouble() * d - d / 2);
                        if (!IsTooCloseToExistingAvatar(iThisAvatar, v, f))
                        {
                            bPlaceSuccess = true;
                            break;
                        }
                    }
                }
            }
            if (!bPlaceSuccess)
                return false;
            m_AvatarFrame[iThisAvatar].SetPosition(new AvatarPosition(v, GLOBALS.fAvatarScale));
            return true;
        }



        /// <summary>
        /// Stops at the first failure, so later avatars are left where they were.
        /// </summary>
        public bool RandomlyPlaceAvatarsOnScreenAnywhere()
        {
            for (int i = 0; i < m_AvatarFrame.Count; i++)
            {
                if (!RandomlyPlaceAnAvatarOnScreenAnywhere(i))
                    return false;
            }
            return true;
        }
        public bool RandomlyPlaceNonPlayerAvatarsOnScreenInFollowMode()
        {
            for (int i = 0; i < m_AvatarFrame.Count; i++)
            {
                if (!m_AvatarFrame[i].AvatarAndOwner.IsPlayerAvatar())
                    if (!RandomlyPlaceAnAvatarOnScreenFollowMode(i))
                        return false;
            }
            return true;
        }

        /// <summary>
        /// THESE ARE THE VALID AVATAR POSITIONS
        /// </summary>
         
        private static readonly AvatarPosition m_AvatarPosition1CPU = new AvatarPosition(0f, 0f, 0f,GLOBALS.fAvatarScale);
        private static readonly AvatarPosition m_AvatarPosition2CPUA = new AvatarPosition(-GLOBALS.fAvatarBubbleRadius, 0f, 0f,GLOBALS.fAvatarScale);
        private static readonly AvatarPosition m_AvatarPosition2CPUB = new AvatarPosition(GLOBALS.fAvatarBubbleRadius, 0f, 0f,GLOBALS.fAvatarScale);
        private static readonly AvatarPosition m_AvatarPosition3CPUA = new AvatarPosition(-GLOBALS.fAvatarBubbleRadius, 0f, -GLOBALS.fAvatarBubbleRadius,GLOBALS.fAvatarScale);
        private static readonly AvatarPosition m_AvatarPosition3CPUB = new AvatarPosition(0f, 0f, +GLOBALS.fAvatarBubbleRadius,GLOBALS.fAvatarScale);
        private static readonly AvatarPosition m_AvatarPosition3CPUC = new AvatarPosition(+GLOBALS.fAvatarBubbleRadius, 0f, -GLOBALS.fAvatarBubbleRadius,GLOBALS.fAvatarScale);
        private static readonly AvatarPosition m_AvatarPosition4CPUA = new AvatarPosition(-GLOBALS.fAvatarBubbleRadius, 0f, +GLOBALS.fAvatarBubbleRadius, GLOBALS.fAvatarScale);
        private static readonly AvatarPosition m_AvatarPosition4CPUB = new AvatarPosition(+GLOBALS.fAvatarBubbleRadius, 0f, +GLOBALS.fAvatarBubbleRadius, GLOBALS.fAvatarScale);
        private static readonly AvatarPosition m_AvatarPosition4CPUC = new AvatarPosition(-GLOBALS.fAvatarBubbleRadius, 0f, -GLOBALS.fAvatarBubbleRadius, GLOBALS.fAvatarScale);
        private static readonly AvatarPosition m_AvatarPosition4CPUD = new AvatarPosition(+GLOBALS.fAvatarBubbleRadius, 0f, -GLOBALS.fAvatarBubbleRadius,GLOBALS.fAvatarScale);
        // Player poistions.
        private static readonly AvatarPosition m_AvatarPosition1Playa = new AvatarPosition(0f, 0f, 0f, GLOBALS.fAvatarScale);
        /// <summary>
        /// Player rows lie on X, 2 bubbles apart and in descending X: two at ±1, three at +2, 0,
        /// -2, four at ±1 and ±3.
        /// </summary>
        private static readonly AvatarPosition m_AvatarPosition2PlayaA = new AvatarPosition(GLOBALS.fPlayerAvatarBubble, 0f, 0f, GLOBALS.fAvatarScale);
        private static readonly AvatarPosition m_AvatarPosition2PlayaB = new AvatarPosition(-GLOBALS.fPlayerAvatarBubble, 0f, 0f, GLOBALS.fAvatarScale);
        private static readonly AvatarPosition m_AvatarPosition3PlayaA = new AvatarPosition(+GLOBALS.fPlayerAvatarBubble * 2, 0f, 0f, GLOBALS.fAvatarScale);
        private static readonly AvatarPosition m_AvatarPosition3PlayaB = new AvatarPosition(0f, 0f, 0f, GLOBALS.fAvatarScale);
        private static readonly AvatarPosition m_AvatarPosition3PlayaC = new AvatarPosition(-GLOBALS.fPlayerAvatarBubble * 2, 0f, 0f, GLOBALS.fAvatarScale);
        private static readonly AvatarPosition m_AvatarPosition4PlayaA = new AvatarPosition(GLOBALS.fPlayerAvatarBubble * 3, 0f, 0f, GLOBALS.fAvatarScale);
        private static readonly AvatarPosition m_AvatarPosition4PlayaB = new AvatarPosition(GLOBALS.fPlayerAvatarBubble * 1, 0f, 0f, GLOBALS.fAvatarScale);
        private static readonly AvatarPosition m_AvatarPosition4PlayaC = new AvatarPosition(-GLOBALS.fPlayerAvatarBubble * 1, 0f, 0f, GLOBALS.fAvatarScale);
        private static readonly AvatarPosition m_AvatarPosition4PlayaD = new AvatarPosition(-GLOBALS.fPlayerAvatarBubble * 3, 0f, 0f, GLOBALS.fAvatarScale);

        private void FigureOutAvatarPositionsAndPlacePlayerAvatars(int iStartIndex, int iCount)
        {
            switch (iCount)
            {
                case 1:
                    m_AvatarFrame[iStartIndex].SetPosition(m_AvatarPosition1Playa);
                    break;
                case 2:
                    m_AvatarFrame[iStartIndex+0].SetPosition(m_AvatarPosition2PlayaA);
                    m_AvatarFrame[iStartIndex + 1].SetPosition(m_AvatarPosition2PlayaB);
                    break;
                case 3:
                    m_AvatarFrame[iStartIndex + 0].SetPosition(m_AvatarPosition3PlayaA);
                    m_AvatarFrame[iStartIndex + 1].SetPosition(m_AvatarPosition3PlayaB);
                    m_AvatarFrame[iStartIndex + 2].SetPosition(m_AvatarPosition3PlayaC);
                    break;
                case 4:
                    m_AvatarFrame[iStartIndex + 0].SetPosition(m_AvatarPosition4PlayaA);
                    m_AvatarFrame[iStartIndex + 1].SetPosition(m_AvatarPosition4PlayaB);
                    m_AvatarFrame[iStartIndex + 2].SetPosition(m_AvatarPosition4PlayaC);
                    m_AvatarFrame[iStartIndex + 3].SetPosition(m_AvatarPosition4PlayaD);
                    break;
                default:
                    break;
            }
        }
        private void FigureOutAvatarPositionsAndPlace(int iThisAvatar)
        {
            // Switches on the list size, not iThisAvatar. While 1–4 avatars exist, all of them are
            // moved into fixed slots.
            switch (m_AvatarFrame.Count)
            {
                case 1:
                    m_AvatarFrame[0].SetPosition(m_AvatarPosition1CPU);
                    break;
                case 2:
                    m_AvatarFrame[0].SetPosition(m_AvatarPosition2CPUA);
                    m_AvatarFrame[1].SetPosition(m_AvatarPosition2CPUB);
                    break;
                case 3:
                    m_AvatarFrame[0].SetPosition(m_AvatarPosition3CPUA);
                    m_AvatarFrame[1].SetPosition(m_AvatarPosition3CPUB);
                    m_AvatarFrame[2].SetPosition(m_AvatarPosition3CPUC);
                    break;
                case 4:
                    m_AvatarFrame[0].SetPosition(m_AvatarPosition4CPUA);
                    m_AvatarFrame[1].SetPosition(m_AvatarPosition4CPUB);
                    m_AvatarFrame[2].SetPosition(m_AvatarPosition4CPUC);
                    m_AvatarFrame[3].SetPosition(m_AvatarPosition4CPUD);
                    break;
                default:
                    if (iThisAvatar != this.RANDOM)
                        RandomlyPlaceAnAvatarOnScreenAnywhere(iThisAvatar);
                    break;
            }
        } 

        /// <summary>
        /// With Conditional, calls and their argument evaluation vanish from non-DEBUG builds.
        /// </summary>
        [Conditional("DEBUG")]
        public void CheckIndex(int iIndex)
        {
            int ih = iIndex;
            int ii = m_AvatarFrame.Count;
        }
        
        public void SetDanceAnimation(int iIndex, bool bIsSpecific, bool bOverride, GenericAnimation g,
            bool bLooping)
        {
            // Any index other than ALL must be a valid list index.
            if (iIndex == ALL) {
                foreach (AvatarFrame af in m_AvatarFrame)
                    af.SetDanceAnimation(bIsSpecific, bOverride, g);
            }
            else {
                CheckIndex(iIndex);
                m_AvatarFrame[iIndex].SetDanceAnimation(bIsSpecific, bOverride, g);
            }
        }
        public void SetDanceAnimation(int iIndex, bool bIsSpecific, bool bOverride,
            AvatarAnimationPreset preset, bool bLooping)
        {
            if (iIndex == ALL) {
                foreach (AvatarFrame af in m_AvatarFrame)
                    af.SetDanceAnimation(bIsSpecific, bOverride, preset, bLooping);
            }
            else {
                CheckIndex(iIndex);
                m_AvatarFrame[iIndex].SetDanceAnimation(bIsSpecific, bOverride, preset, bLooping);
            }
        }
        public void SetDanceAnimation(int iIndex, bool bIsSpecific, bool bOverride,
            string szCustomAnimation, bool bLooping)
        {
            if (iIndex == ALL) {
                foreach (AvatarFrame af in m_AvatarFrame)
                    af.SetDanceAnimation(bIsSpecific, bOverride, szCustomAnimation, bLooping);
            }
            else {
                CheckIndex(iIndex);
                m_AvatarFrame[iIndex].SetDanceAnimation(bIsSpecific, bOverride, szCustomAnimation, bLooping);
            }
        }
        public void SetIdleAnimation(int iIndex, bool bIsSpecific, bool bOverride, GenericAnimation g,
            bool bLooping)
        {
            if (iIndex == ALL) {
                foreach (AvatarFrame af in m_AvatarFrame)
                    af.SetIdleAnimation(bIsSpecific, bOverride, g);
            }
            else {
                CheckIndex(iIndex);
                m_AvatarFrame[iIndex].SetIdleAnimation(bIsSpecific, bOverride, g);
            }
        }
        public void SetIdleAnimation(int iIndex, bool bIsSpecific, bool bOverride,
            AvatarAnimationPreset preset, bool bLooping)
        {
            if (iIndex == ALL) {
                foreach (AvatarFrame af in m_AvatarFrame)
                    af.SetIdleAnimation(bIsSpecific, bOverride, preset,bLooping);
            }
            else {
                CheckIndex(iIndex);
                m_AvatarFrame[iIndex].SetIdleAnimation(bIsSpecific, bOverride, preset, bLooping);
            }
        }
        public void SetIdleAnimation(int iIndex, bool bIsSpecific, bool bOverride,
            string szCustomAnimation, bool bLooping)
        {
            if (iIndex == ALL) {
                foreach (AvatarFrame af in m_AvatarFrame)
                    af.SetIdleAnimation(bIsSpecific, bOverride, szCustomAnimation, bLooping);
            }
            else {
                CheckIndex(iIndex);
                m_AvatarFrame[iIndex].SetIdleAnimation(bIsSpecific, bOverride, szCustomAnimation, bLooping);
            }
        }

        public void StartIdleAnimation(int iIndex)
        {
            if (iIndex == ALL) {
                foreach (AvatarFrame af in m_AvatarFrame)
                    af.StartIdleAnimation();
            }
            else {
                CheckIndex(iIndex);
                m_AvatarFrame[iIndex].StartIdleAnimation();
            }
        }
        /// <summary>
        /// Dance animation is triggered by what the avatar is doing.  
        /// </summary>
        public void StartDanceAnimation(int iIndex,bool bJumpToRandomTime)
        {
            if (iIndex == ALL) {
                foreach (AvatarFrame af in m_AvatarFrame) {
                    af.StartDanceAnimation();
                    if (bJumpToRandomTime)
                        af.JumpToRandomAnimationTime();
                }
            }
            else {
                CheckIndex(iIndex);
                m_AvatarFrame[iIndex].StartDanceAnimation();
                if (bJumpToRandomTime)
                    m_AvatarFrame[iIndex].JumpToRandomAnimationTime();
            }
        }

        public void SetRandomDanceAnimationsAtRandomTimes()
        {
            for (int i = 0; i < m_AvatarFrame.Count; i++)
            {
                // Next(count) gives 0..count-1 into the shared animation table.
                int iRandomAni = HELPER.m_Random.Next(GLOBALS.SharedFullAnimations.AnimationCount);
                SetDanceAnimation(i, false, true, GLOBALS.SharedFullAnimations.m_AnimationData[iRandomAni].szName,true);
                StartDanceAnimation(i,true);
            }
        }

        /// <summary>
        /// 
        /// THIS FUNCTION MUST BE CALLED WHENVER AVATARS ARE ADDED OR SUBTRACTED.
        /// </summary>
        private void UpdateLightingManagerWithAvatars()
        {
            LightableAvatars av = new LightableAvatars(m_AvatarFrame.ToArray());
            m_LightingManager.SetNewLightableObjectsGroup(LightableObjectsGroupIndex.Avatars,av);
        }
        /// <summary>
        /// 
        /// THIS FUNCTION MUST BE CALLED WHENVER THE LIGHTING GROUP FOR THE AVATARS IS REASSIGNED
        /// TO A NEW VALUE OF THE OLD ONE.
        /// </summary>
        public void UpdateLighting()
        {
            m_LightingManager.SetLightingDesc(GLOBALS.Options.lightingDesc);
        }

        private bool[] m_bCurrentSignedInPlayers;
        /// <summary>
        /// Active only in freestyle after player avatars were stomped in. A changed sign-in set
        /// rebuilds freestyle.
        /// </summary>
        public void CheckSignInChanges(SpriteBatch spriteBatch)
        {
            bool bFoundAChange = false;
            int iInSignedIn = 0;
            if (!m_bFreeStyle)
                return;
            if (m_bCurrentSignedInPlayers == null)
                return;
            for (int i = 0; i < 4; i++)
            {
                bool b = HELPER.IsSignedInGamer(i);
                if (m_bCurrentSignedInPlayers[i] != b)
                {
                    m_bCurrentSignedInPlayers[i] = b;
                    bFoundAChange = true;
                }
                if (b)
                    iInSignedIn++;
            }
            if (bFoundAChange) {
                // The new state is already recorded, so when everyone signs out the player avatars
                // stay until someone signs in.
                if (iInSignedIn == 0)
                    return;
                // Saved because TurnOffFreestyle clears m_bFollowMode.
                bool bFollow = m_bFollowMode;
                TurnOffFreestyle();
                TurnOnFreestyle(bFollow, spriteBatch);
            }
        }
        public override void Update(GameTime gameTime)
        {
            // Base update first so this frame's player bones are stored before followers copy
            // them; a lookback of 0 would mean this frame.
            base.Update(gameTime);

         

            StorePlayerAvatarsMovements();
            MakeNonPlayerAvatarsFollow();
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            base.Draw(gameTime, spriteBatch);
            foreach (AvatarFrame af in m_AvatarFrame)
                    af.Draw(spriteBatch);
            // Runs after drawing, so any rebuild shows from the next frame.
            CheckSignInChanges(spriteBatch);
        }
    }
}
