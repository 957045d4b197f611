/*
 * Static helpers that build and compare AvatarAndOwner records. Comparison works on the avatar raw
 * bytes, with or without the submission timestamp. The factory methods fill a record from a random
 * avatar, a given AvatarDescription or a signed-in gamer, and fall back to a random avatar
 * whenever the source description is not valid.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace GameStateManagement
{
    internal class HELPAVATAR
    {
        //for generating totally random data for populating the test avatar field
        private static string[] szTestNames = { "Goober", "Lonnie", "Fester", "Moonbad", "Honkworth", "Badger", "Scrubbles", "Spankness", "Petula", "Rubster", "Harbin", "Cuzbot", "Pinkledorf", "Axelette", "Hubbadon", "Pookibo", "Vinnypants" };

        //verb mid noun
        private static string[] szVerbs = { "Pick", "Hug", "Play", "Lick", "Run away from", "lose", "fire", "push", "assimilate"};
        private static string[] szMid = { "your", "the", "a", "Mamas", "Dad's", "George Bush's", "the random", "an ugly" };
        private static string[] szNouns = { "Grill", "Homie", "Mazda", "Hangnail", "Cup", "Dingleberry", "Cat Toy", "Dolphin", "Money Clip", "Strap"  };

        /// <summary>
        /// Checks lengths first so the loop below can index both arrays with one bound; arrays of
        /// different lengths are never equal.
        /// </summary>
        public static bool AreAvatarsRawDataEqual(ref AvatarAndOwner a1, ref AvatarAndOwner a2) //just compares the avatar attrbute data
        {
            if (a1.m_bRawData.Length != a2.m_bRawData.Length)
            {
                return false;
            }
            for (int i = 0; i < a1.m_bRawData.Length; i++)
            {
                if (a1.m_bRawData[i] != a2.m_bRawData[i])
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Compares the timestamps before the raw data, so records with different timestamps are
        /// rejected without walking the byte arrays.
        /// </summary>
        public static bool AreAvatarsRawDataAndTimestampsEqual(ref AvatarAndOwner a1, ref AvatarAndOwner a2)
        {
            if (a1.m_dtAvatarSubmittedTimestamp != a2.m_dtAvatarSubmittedTimestamp)
            {
                return false;
            }

            if ( !AreAvatarsRawDataEqual(ref a1, ref a2) )
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds a string of uiLength characters, each drawn on its own from
        /// GLOBALS.szAllLettersAndDigits, so characters can repeat; a length of zero gives an empty
        /// string.
        /// </summary>
        public static string GetTotallyRandomString(uint uiLength)
        {
            char[] ach = new char[uiLength];
            for (int i = 0; i < uiLength; i++)
            {
                int iRandIndex = HELPER.m_Random.Next(GLOBALS.szAllLettersAndDigits.Length);

                ach[i] = GLOBALS.szAllLettersAndDigits[iRandIndex];
            }
            return new string(ach);
        }
        public static AvatarAndOwner GetRandomAvatarAndOwner()
        {
            byte[] bRawData = AvatarDescription.CreateRandom().Description;
            // The empty string, zero and DateTime.MinValue fill the remaining fields of a record
            // that has no real owner.
            return new AvatarAndOwner(GLOBALS.szRandomAvatarName, "", 0, ref bRawData, DateTime.MinValue);
        }
        public static AvatarAndOwner GetAvatarAndOwner(AvatarDescription ad)
        {
            byte[] bRawData;
            if (ad.IsValid)
            {
                bRawData = ad.Description;
            }
            else
            {
                bRawData = AvatarDescription.CreateRandom().Description;
            }
            return new AvatarAndOwner(GLOBALS.szRandomAvatarName, "", 0, ref bRawData, DateTime.MinValue);
        }
        public static AvatarAndOwner GetAvatarAndOwner(PlayerIndex index)
        {
            // Returns null when no gamer is signed in at this index, so callers must check the
            // result before using it.
            if (!HELPER.IsSignedInGamer((int)index))
            {
                return null; //shouldn't happena at this point in the project
            }

            byte[] bRawData;
            SignedInGamer xboxGamer = HELPER.GetSignedInGamer(index);
            if (xboxGamer.Avatar.IsValid)
            {
                bRawData = xboxGamer.Avatar.Description;
            }
            else
            {
                bRawData = AvatarDescription.CreateRandom().Description;
            }
            // Unlike the other factory methods, this one names the record after the gamer's
            // gamertag and stamps it with the current UTC time.
            AvatarAndOwner ao = new AvatarAndOwner(xboxGamer.Gamertag, "", 0, ref bRawData, DateTime.UtcNow); //we'll leave the rest blank - since we don't know about it

            return ao;
        }
    }
}
