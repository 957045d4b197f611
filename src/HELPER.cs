using System;
using System.IO;
using System.Collections.Generic;
using System.Threading;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Media;
using System.Xml.Linq;

namespace GameStateManagement
{
    // Helper with some useful functions
    class HELPER
    {
        // return system name
        public static string GetSystemName()
        {
            return "X360";
        }


        // random number generator
        public static Random        m_Random = new Random();
        
        
        // returns a random Vector2 between 0.0f and fMax for both X and Y
        public static Vector2 GetRandomVector2Abs(float fMax)
        {
            // NextDouble is in [0, 1), so each component is in [0, fMax), and X and Y are drawn
            // independently.
            float       x = (float)(m_Random.NextDouble() * fMax);
            float       y = (float)(m_Random.NextDouble() * fMax);
            
            return new Vector2(x, y);

        }// end of GetRandomVector2Abs() ////////////////////////////////////


        // returns a random float between 0.0f and fMax
        public static float GetRandomFloatAbs(float fMax)
        {
            return (float)(m_Random.NextDouble() * fMax);
            
        }// end of GetRandomFloatAbs() ////////////////////////////////////


        // returns a random Vector2 between -fMax and fMax for both X and Y
        public static Vector2 GetRandomVector2Signed(float fMax)
        {
            // Scaling to [0, 2·fMax) and subtracting fMax gives [-fMax, fMax). For example, fMax 3
            // gives values from -3 up to just under 3.
            float       x = (float)(m_Random.NextDouble() * fMax * 2.0f)- fMax;
            float       y = (float)(m_Random.NextDouble() * fMax * 2.0f) - fMax;
            
            return new Vector2(x, y);

        }// end of GetRandomVector2Signed() ////////////////////////////////////


        // returns a random float between -fMax and fMax 
        public static float GetRandomFloatSigned(float fMax)
        {
            return (float)(m_Random.NextDouble() * fMax * 2.0f) - fMax;

        }// end of GetRandomFloatSigned() ////////////////////////////////////


        // adds some random factor to f, and holds it within the range -fRange to fRange
        public static void RandomUpdateFloatWithinRangeSigned(ref float f, float fMax, float fRange)
        {
            // The value wraps instead of clamping: leaving the range on either side puts it at
            // half the range on the opposite side. With fRange 10, 10.4 becomes -5 and -10.2
            // becomes 5.
            f += GetRandomFloatSigned(fMax);

            if (f > fRange)          f = -fRange / 2.0f;
            if (f < -fRange)         f = +fRange / 2.0f;

        }// end of RandomUpdateFloatWithinRangeSigned() ////////////////////////////////////


        // adds some random factor to v, and holds it within the range
        public static void RandomUpdateVector2WithinRangeSigned(ref Vector2 v, float fMax, Vector2 vRange)
        {
            RandomUpdateFloatWithinRangeSigned(ref v.X, fMax, vRange.X);
            RandomUpdateFloatWithinRangeSigned(ref v.Y, fMax, vRange.Y);

        }// end of RandomUpdateVector2WithinRangeSigned() ////////////////////////////////////


        // returns a random vec3 that contains values between -fMax and fMax
        public static Vector3 GetRandomNonzeroVector3(float fMax)
        {
            Vector3     vRetVal;
            
            // Retries until at least one component is nonzero. fMax must be nonzero; otherwise
            // every draw is zero and the loop never ends.
            do
            {
                vRetVal.X = GetRandomFloatSigned(fMax);
                vRetVal.Y = GetRandomFloatSigned(fMax);
                vRetVal.Z = GetRandomFloatSigned(fMax);

            } while (vRetVal == Vector3.Zero);

            return vRetVal;

        }// end of GetRandomNonzeroVector3() ////////////////////////////////////


        // returns a random float between fMin and fMax
        public static float GetRandomFloatWithinBounds(float fMin, float fMax)
        {
            // The result is in [fMin, fMax). If fMin exceeds fMax, the range is negative and
            // values fall in (fMax, fMin].
            float       fRange = fMax - fMin;

            return (float)(m_Random.NextDouble() * fRange ) + fMin;

        }// end of GetRandomFloatWithinBounds() ////////////////////////////////////


        // case-insensitive string comparison
        public static bool StringsAreIdenticalI(string sz1, string sz2)
        {
            // Compares ignoring case under the current culture. Two nulls compare equal; null
            // against any string does not.
            if (string.Compare(sz1, sz2, true) == 0)		return true;
            return false;
        }

        // draw a "logical" sprite, such that the positions/sizes are in "logical" screen space
        public static void DrawSprite(SpriteBatch spriteBatch, Texture2D tex, float fSize, Vector2 vCenter, float fAngle, SpriteEffects Effects, Microsoft.Xna.Framework.Graphics.Color Color)
        {
            // The origin is the texture's center, so vCenter is where the sprite's middle lands
            // and the point it rotates about.
            Vector2     vTexSize = new Vector2(tex.Width, tex.Height) / 2.0f;               // center of the texture in pixels
            Vector2     vScreenPos = ScreenMath.LogicalToScreenPoint(vCenter);    // pos in screen space
            // fSize is the sprite width in logical units, and height follows the texture's aspect.
            // For example, with 1280 real pixels across 200 logical units, a 64-pixel-wide texture
            // at fSize 10 scales by 1280 * 10 / 200 / 64 = 1.
            float       fScaleFactor = (ScreenMath.m_vRealScreenDimensions.X * fSize / ScreenMath.m_vLogicalScreenDims.X) / tex.Width;

            // draw it
            spriteBatch.Draw( tex, vScreenPos, null, Color, fAngle, vTexSize, fScaleFactor, Effects, 0.0f);
            
        }// end of DrawSprite() ////////////////////////////////////


        // draws a 2d sprite from its upper left corner, stretched to vSize logical units
        public static void DrawSprite(SpriteBatch spriteBatch, Texture2D tex, Vector2 vUpperLeft, Vector2 vSize, float fAngle, SpriteEffects Effects, Microsoft.Xna.Framework.Graphics.Color Color)
        {
            Vector2     vTexSize = new Vector2(tex.Width, tex.Height);                          // size of the texture in pixels
            // The origin is zero here, so vUpperLeft is the top-left corner and the point rotation
            // turns about.
            Vector2     vScreenPos = ScreenMath.LogicalToScreenPoint(vUpperLeft);               // position in logical screen space
            Vector2     vScreenSize = new Vector2(ScreenMath.LogicalToScreenSize(vSize.X), ScreenMath.LogicalToScreenSize(vSize.Y)); // convert real size to logical screen space
            // X and Y scale separately, so the texture is stretched to fill vSize exactly,
            // whatever its aspect.
            Vector2     vScaleFactors = vScreenSize / vTexSize;                            // scale is the desired size in screen space, divided by actual size of the texture

            // draw it
            spriteBatch.Draw(tex, vScreenPos, null, Color, fAngle, Vector2.Zero, vScaleFactors, Effects, 0.0f);

        }// end of DrawSprite() ////////////////////////////////////


        // draw a tiled background, at some scale, that will appear to scroll with "fCycleAmount" (0.0f to 1.0f)
        public static void DrawTiledSpriteBackground( SpriteBatch       spriteBatch, 
                                                        Texture2D         tex, 
                                                        float             fSize, 
                                                        float             fCycleAmount,
                                                        bool              bCallSpriteBatchBeginEnd)
        {
            // call begin if true
            if(bCallSpriteBatchBeginEnd)            spriteBatch.Begin();
            
            // constants to scroll it from -1.0f to +1.0f
            Vector2     vSingleBackdropSize = new Vector2(fSize, fSize / ((float)tex.Width / (float)tex.Height));
            Vector2     vPos;

            // Tile height keeps the texture's aspect; a 512x256 texture at fSize 40 gives 40x20
            // tiles. Rows start at minus the logical height, moved back by fCycleAmount of a tile.
            // At 1 the grid lines up exactly with 0, so the wrap in GameScreen.Update is seamless.
            vPos.Y = -ScreenMath.m_vLogicalScreenDims.Y - (vSingleBackdropSize.Y * fCycleAmount);
            // Both do-while loops draw at least one row and one tile per row. fSize must be
            // positive, or the positions never advance and the loops do not end.
            do
            {
                // Each row restarts at the same cycle-shifted X, so X and Y scroll together and
                // the grid moves diagonally.
                vPos.X = -ScreenMath.m_vLogicalScreenDims.X - (vSingleBackdropSize.X * fCycleAmount);
                do
                {
                    // The positions are tile centers, because this DrawSprite overload centers the
                    // texture.
                    DrawSprite(spriteBatch, tex, fSize, vPos, 0.0f, SpriteEffects.None, Microsoft.Xna.Framework.Graphics.Color.White);
                    vPos.X += vSingleBackdropSize.X;

                } while (vPos.X < ScreenMath.m_vLogicalScreenDims.X);

                vPos.Y += vSingleBackdropSize.Y;

            } while (vPos.Y < ScreenMath.m_vLogicalScreenDims.Y);

            // call end if true
            if (bCallSpriteBatchBeginEnd)           spriteBatch.End();

        }// end of DrawTiledSpriteBackground() ///////////////////////////////////


        // returns the gamertag for some player index (null if not found)
        public static string GetGamerTag(int index)
        {
            // (PlayerIndex)index only matches 0 to 3. Any other index, or an empty slot, returns
            // null.
            foreach (SignedInGamer gamer in SignedInGamer.SignedInGamers)
            {
                if (gamer.PlayerIndex == (PlayerIndex)index)
                    return gamer.Gamertag;
            }

            return null;

        }// end of GetGamerTag() /////////////////////////////////////////////
         

        // returns true if the player at the specified PlayerIndex is signed in
        public static bool IsSignedInGamer(PlayerIndex index)
        {
            return HELPER.IsSignedInGamer((int)index);
        }

        // returns true if the player at the specified PlayerIndex is signed in
        public static bool IsSignedInGamer(int index)
        {
            foreach (SignedInGamer gamer in SignedInGamer.SignedInGamers)
            {
                if (gamer.PlayerIndex == (PlayerIndex)index)
                    return true;
            }

            return false;

        }// end of IsSignedInGamer() /////////////////////////////////////////////



        // returns the signed in gamer for the specified player index, else null
        public static SignedInGamer GetSignedInGamer(PlayerIndex pi)
        {
            foreach (SignedInGamer sig in SignedInGamer.SignedInGamers)
            {
                if (sig.PlayerIndex == pi)
                    return sig;
            }

            return null;

        }// end of GetSignedInGamer() //////////////////////////////


        // returns true/false if the signed in gamer for the specified player index has
        // permissions to modify / submit an avatar
        public static bool GamerHasSubmitPermissions(SignedInGamer sig, out string szReasonForDenial)
        {
            // Empty on success and set to a message only when the check fails. sig must not be
            // null, because it is dereferenced.
            szReasonForDenial = "";

            // make sure the player is signed into live
            if (!sig.IsSignedInToLive)
            {
                szReasonForDenial = "User must be signed into Xbox Live to submit their avatar for rating";
                return false;
            }

            return true;

        }// end of GamerHasSubmitPermissions() ///////////////////////////////
                

        // shows marketplace UI, to download user generated content based on player index
        // returns true if it can show it
        public static bool ShowMarketplaceUIForSignedInGamerOrNot(PlayerIndex pi)
        {
            foreach (SignedInGamer sig in SignedInGamer.SignedInGamers)
            {
                if (sig.PlayerIndex == pi)
                {
                    if (sig.IsSignedInToLive)
                    {
                        Guide.ShowMarketplace(pi);
                        return true;
                    }

                    // Player indices are unique, so once the matching gamer is found without Live
                    // there is nothing further to search.
                    break;
                }
            }

            return false;

        }// end of ShowMarketplaceUIForSignedInGamerOrNot() //////////////////////////////


        // generate a hash for any given string - this is the hashing algo that the Xbox uses for its paths, etc
        public static uint GenerateHashForString(string s)
        {
            // convert string to byte array
            byte[] bytes = new byte[s.Length];
            // Only the low 8 bits of each UTF-16 char are kept, so characters that differ only
            // above 0xFF give the same bytes and the same hash.
            for(int i = 0; i < s.Length; i++)  bytes[i] = (byte)s[i];

            // return hash
            return GenerateHashForBytes(bytes);

        }// end of GenerateHashForString() /////////////////////////////////////////////


        // generate a hash for a byte array - this is the hashing algo that the Xbox uses for its paths, etc
        public static uint GenerateHashForBytes(byte[] bArray)
        {
            uint		uiRetVal = 0;
            uint		t;
            
            for(int i = 0; i < bArray.Length; i++)
            {
		        // Each step rotates the 32-bit value left by 5, with the top 5 bits saved in t
		        // coming back in at the bottom, then XORs in the next byte. For bytes 0x41, 0x42:
		        // 0 becomes 0x41, then 0x41 rotated is 0x820, and XOR 0x42 gives 0x862.
		        t = uiRetVal & 0xf8000000;
		        uiRetVal <<= 5;
		        uiRetVal ^= t >> 27;
		        uiRetVal ^= bArray[i];
            }

	        // An empty array hashes to 0.
	        return uiRetVal;

        }// end of GenerateHashForBytes() ///////////////////////////////////////////


        // folds a timestamp into the given byte-array, generates a hash, and returns it
        public static uint GenerateHashForBytesAndTimestamp(byte[] bArray, DateTime timeStamp)
        {
            // The data is copied first, with eight extra bytes after it for the timestamp.
            byte[] result = new byte[bArray.Length + 8];
            ulong utcTimeStamp = 0;

            Array.Copy(bArray, result, bArray.Length);

            try
            {
                // ToFileTimeUtc throws for times before the file-time epoch, so such times are
                // folded in as 0.
                utcTimeStamp = (ulong)timeStamp.ToFileTimeUtc();
            }
            catch
            {
                utcTimeStamp = 0;
            }

	        // Little-endian order: the lowest byte of the timestamp goes first.
	        result[bArray.Length+0] = (byte)(  utcTimeStamp & 0x00000000000000ff);
	        result[bArray.Length+1] = (byte)((utcTimeStamp & 0x000000000000ff00) >> 8);
	        result[bArray.Length+2] = (byte)((utcTimeStamp & 0x0000000000ff0000) >> 16);
	        result[bArray.Length+3] = (byte)((utcTimeStamp & 0x00000000ff000000) >> 24);
	        result[bArray.Length+4] = (byte)((utcTimeStamp & 0x000000ff00000000) >> 32);
	        result[bArray.Length+5] = (byte)((utcTimeStamp & 0x0000ff0000000000) >> 40);
	        result[bArray.Length+6] = (byte)((utcTimeStamp & 0x00ff000000000000) >> 48);
	        result[bArray.Length+7] = (byte)((utcTimeStamp & 0xff00000000000000) >> 56);
            
            return HELPER.GenerateHashForBytes(result);

        }// end of GenerateHashForBytesAndTimestamp() ////////////////////////////////



        // fills a c-style array up to uiSize, with a managed string
        public static char[] StringToCharArray(string s, uint uiSize)
        {
            // The array is always uiSize long. A longer string is cut off, and a shorter one
            // leaves the rest as '\0'.
            char[] cRetVal = new char[uiSize];
            
            for (int i = 0; i < uiSize && i < s.Length; i++)
	        {
		        cRetVal[i] = s[i];
	        }

            return cRetVal;
        }


        // turns a char array into a managed string
        public static string CharArrayToString(char[] cArray, uint uiSize)
        {
            // Takes exactly uiSize chars, including any '\0' padding. A uiSize larger than the
            // array throws.
            string szRetVal = new string(cArray, 0, (int)uiSize);
            return szRetVal;
        }
        

        // uses the storage device to convert a filename into an absolute path
		public static string GetFullPathFromFilename(StorageDevice p_StorageDevice, string p_szFilename, out StorageContainer p_StorageContainer)
		{
            bool bUseConfigurableAbstractionFolder = false;
            return HELPER.GetFullPathFromFilename(p_StorageDevice, p_szFilename, bUseConfigurableAbstractionFolder, out p_StorageContainer);

        }// end of GetFullPathFromFilename() ////////////////////////////////////////


        public static string GetFullPathFromFilename(StorageDevice p_StorageDevice, string p_szFilename, bool bUseAbstraction, out StorageContainer p_StorageContainer)
        {
            string      szRetVal = null;
            HELPER.GetFullPathAndStorageContainerFromFilename(p_StorageDevice, p_szFilename, bUseAbstraction, out szRetVal, out p_StorageContainer);

            return szRetVal;
        }


        // get full path to file on the local device
        public static bool GetFullPathAndStorageContainerFromFilename(StorageDevice p_StorageDevice, string p_szFilename, bool bUseAbstraction, out string p_szFullPath, out StorageContainer p_StorageContainer)
        {
            bool                    bSuccess = true;
            StorageContainer        sc = null;

            try
            {
                // The opened container is handed back through p_StorageContainer and is not
                // disposed here, so the caller owns it.
                sc = p_StorageDevice.OpenContainer(GLOBALS.szGameName);
            }
            catch
            {
                // Any failure to open the container is swallowed. The return value is the only
                // signal, along with an empty path and a null container.
                bSuccess = false;
            }

            if (bSuccess)
            {
                p_StorageContainer = sc;

                // The folder and filename are joined with a backslash before Path.Combine, so the
                // file lands inside that folder under the container.
                if (bUseAbstraction)
                {
                    // this file is resolved against our Abstractions folder - in lieu of a configurable save folder
                    // remember, this is mostly for the PC version, so you can retain your saved files between builds
                    p_szFullPath = Path.Combine(sc.Path, GLOBALS.TestParams.m_szStorageAbstractionFolder + "\\" + p_szFilename);
                }
                else
                {
                    // otherwise use the filename as presented, with full path
                    p_szFullPath = Path.Combine(sc.Path, p_szFilename);
                }
            }
            else
            {
                p_szFullPath = "";
                p_StorageContainer = null;
            }

            return bSuccess;

        }// end of GetFullPathAndStorageContainerFromFilename() /////////////////////


        // tries to open a file - the public file.open doesn't catch its own exceptions - so this wrapper does
        // the calling code must dispose of the filestream if non-null
        public static FileStream TryToOpenFileStream(string szFileName, FileMode mode)
        {
            FileStream fs = null;

            try
            {
                // Any exception, such as a missing or locked file, gives null instead of
                // propagating.
                fs = File.Open(szFileName, mode);
            }
            catch (Exception e)
            {
                fs = null;
            }

            return fs;

        }// end of TryToOpenFileStream() ////////////////////////////////////////


        // returns the total space
        public static long GetStorageDeviceTotalSpace(StorageDevice storageDevice)
        {
            long lRetVal = 0;

            try
            {
                // A failing query reports 0 instead of throwing, so 0 can also mean the device
                // could not be read.
                lRetVal = storageDevice.TotalSpace;
            }
            catch
            {
                lRetVal = 0;
            }

            return lRetVal;

        }// end of GetStorageDeviceTotalSpace() /////////////////////


        // returns the free space
        public static long GetStorageDeviceFreeSpace(StorageDevice storageDevice)
        {
            long lRetVal = 0;

            try
            {
                // Same rule as the total space: any failure reports 0.
                lRetVal = storageDevice.FreeSpace;
            }
            catch
            {
                lRetVal = 0;
            }

            return lRetVal;

        }// end of GetStorageDeviceFreeSpace() /////////////////////


        // parses a commandline/etc arg - return true on success
        // return true/false for a setting that may or may not contain an alias
        // e.g. -disablepostfx_updaterenderfromthread
        public static bool ParseArgumentForSetting(string p_szArg, string p_szParameter, ref string p_szParamValue)
        {
            // force both to lowercase
            string      szParameter = p_szParameter.ToLower();
            // Matching ignores case, and any returned value is lowercased too. Contains matches
            // anywhere in the argument, so -num also matches -number:5. Only the text between the
            // first and second ':' is used as the value. It is written back only if p_szParamValue
            // is non-null on entry, and is always set to null when there is no ':'.
            string      szArg = p_szArg.ToLower();

            // if we find an occurance
            if(szArg.Contains(szParameter))
            {
                // let's see if it does have an alias
                // we use this particular format because "series" of commandline arguments are rarely spaced, so "-disablepostFX:UpdateRenderThread:false" itll be "-disablepostFX:updaterenderthread:false"
                if(szArg.Contains(':'))
                {
                    // set the alias value if desired
                    if(p_szParamValue != null)      p_szParamValue = szArg.Split(':')[1];

                    // return true, success
                    return true;
                }
                else
                {
                    // nullify the string so the calling code knows that it has no alias
                    p_szParamValue = null;

                    // return true, success
                    return true;
                }
            }

            // otherwise fail
            return false;

        }// end of ParseArgumentForSetting() ///////////////////////////////////////


        // parses a commandline/etc arg for an int - return true on success
        // e.g. (bHasAlias == true), -number:12
        public static bool ParseArgumentForSetting(string p_szArg, string p_szParameter, ref int p_iValue)
        {
            // Starts non-null so the string overload writes the value back. Without a ':' it
            // becomes null, and int parsing then fails.
            string          szParamValue = "";

            // When the parameter does not match, p_iValue is left untouched. When it matches,
            // TryParse overwrites it, with 0 on failure.
            if (ParseArgumentForSetting(p_szArg, p_szParameter, ref szParamValue))
            {
                // since we found a parameter match, let's see if it was indeed an integer value
                if (HELPER.TryParse(szParamValue, out p_iValue))
                    return true;
            }

            return false;

        }// end of ParseArgumentForSetting() ///////////////////////////////////////



        // find any trace of the specified argument from the command line (which is slotted as p_szParameter)
        // the param value is slotted as "-disableblahblahblah:false" -> will return "false" in this case
        public static string FindParamValueFromCommandLine(string[] args, string p_szParameter)
        {
            // start result is blank
            string          szRetVal = "";


            // force both 
            string          szParameter = p_szParameter.ToLower();
            
            
            // for each argument
            for (int i = 0; i < args.Length; i++)
            {
                // force to lower
                string          szArg = args[i].ToLower();

                // if we find the parameter
                if (szArg.Contains(szParameter))
                {
                    // look for alias
                    if (szArg.Contains(':'))
                    {
                        // get the alias, and return it
                        string[] p = szArg.Split(':');
                        // Returns only the segment after the first ':', up to any second ':'.
                        // Matching arguments with no ':' are skipped, and no match at all returns
                        // the empty string.
                        szRetVal = p[1];
                        return szRetVal;
                    }
                }
            }

            // return the blank thing

            return szRetVal;

        }// end of FindParamValueFromCommandLine() ///////////////////////////


        // hook for setting up the storage abstraction folder (does nothing)
        public static void SetUpAbstractionFolder(StorageDevice p_Device)
		{
        }// end of SetUpAbstractionFolder() /////////////////////////////////////////


        // finds a player with an active controller (such as the SP player), for network testing
        public static SignedInGamer FindEligibleSignedInGamer()
        {
            // Gamers are checked in list order and the first eligible one wins. Session types
            // other than PlayerMatch and SystemLink never match, so they return null.
            for (int i = 0; i < SignedInGamer.SignedInGamers.Count; i++)
            {
                // check session type
                switch (GLOBALS.TestParams.m_NetworkSessionType)
                {
                    case NetworkSessionType.PlayerMatch:
                        {
                            // check for "online" permissions here
                            if (SignedInGamer.SignedInGamers[i].IsSignedInToLive)
                            {
                                // check to see if online privileges are allowed
                                if (SignedInGamer.SignedInGamers[i].Privileges.AllowOnlineSessions == true)
                                {
                                    return SignedInGamer.SignedInGamers[i];
                                }
                            }
                        }
                        break;

                    case NetworkSessionType.SystemLink:
                        {
                            // System link needs no Live sign-in, so the first signed-in gamer is
                            // taken.
                            return SignedInGamer.SignedInGamers[i];
                        }
                }
            }

            return null;

        }// end of FindEligibleSignedInGamer() ///////////////////////////////


        // wrapper for int.TryParse, since we use the 2.0 CLR
        public static bool TryParse(string p_szInput, out int p_iRetVal)
        {
            int             iRetVal = 0;
            bool            bSuccess = false;


            try
            {
                // attempt to parse
                iRetVal = int.Parse(p_szInput);
                // int.Parse uses the current culture. Null, empty, non-numeric and out-of-range
                // input all end in the catch.
                bSuccess = true;
            }
            catch
            {
                // any exception = failure, so 0 is returned to calling code
                iRetVal = 0;
                bSuccess = false;
            }

            p_iRetVal = iRetVal;

            return bSuccess;

        }// end of TryParse() ////////////////////////////////////////////////

        
        // returns all lines from one text file - wrapper function for streamreader so i don't have
        // to declare it in every file
        public static string[] ReadAllLines(string szFileName)
        {
            List<string>        ls = new List<string>();

            // File.OpenText throws for a missing or unreadable file. The reader is disposed even
            // if reading fails.
            using (StreamReader st = File.OpenText(szFileName))
            {
                while (!st.EndOfStream)     ls.Add(st.ReadLine());
            }

            return ls.ToArray();
        }// end of ReadAllLines() //////////////////////////////////////////////


        // returns utc 0
        public static DateTime MinUTCValue()
        {
            // One day after the earliest time ToFileTimeUtc accepts, so converting from local time
            // to UTC with any time-zone offset stays in range.
            DateTime        dt = new DateTime(1601, 1, 2);
            dt = dt.ToUniversalTime();

            return dt;

        }// end of MinUTCValue() /////////////////////////////////////////////


        // converts a single int to an int array
        public static int[] IntToIntArray(int i)
        {
            return new int[] {i};

        }// end of IntToIntArray() ///////////////////////////////////////////


        //
        // LERPING FUNCTIONS ///////////////////////////////////////////////////////

        // primitive lerp - math
        public static float Lerp(float f1, float f2, float interpolant)
        {
            // Interpolants outside 0 to 1 extrapolate beyond f1 or f2.
            return f1 + ((f2 - f1) * interpolant);
        }


        // snappy lerp
        public static float SnappyLerp(float f1, float f2, float interpolant)
        {
            interpolant *= 10.0f;
            // Eases out exponentially: the remaining gap halves every 0.1 of interpolant. For
            // example, 0.1 gives 50%, 0.2 gives 75%, and 1.0 gives 1 - 1/1024, about 99.9%, so f2
            // is approached but not reached.
            float       p = (float)Math.Pow(0.5f, interpolant);

            return f1 + ((f2 - f1) * (1.0f - p));
        }

        
        // snappy lerp for vectors
        public static Vector3 SnappyLerp(Vector3 v1, Vector3 v2, float interpolant)
        {
            // The scalar curve is computed once on 0 to 1 and applied to all three components, so
            // the vector follows the same easing.
            float       fRetVal = SnappyLerp(0, 1, interpolant);
            return Vector3.Lerp(v1, v2, fRetVal);

        }// end of SnappyLerp() ///////////////////////////////////////
        //
        // END OF LERPING FUNCTIONS ///////////////////////////////////////////////


        // return the min of two ints
        public static int Min(int i1, int i2)
        {
            if (i1 < i2)
                return i1;
            else
                return i2;
        }



        /////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /////////////////////////////////////////////////////////////////////////////////////////////////////////////

        // given one mode's buttons that will be ignored (true), filters the InputState
        public static void FilterInputState(Buttons UsedButtons, InputState inputstate)
        {
            // if it is in both
            if ((UsedButtons & Buttons.A) == Buttons.A)
                inputstate.IgnoreButton(Buttons.A);

            // if it is in both
            if ((UsedButtons & Buttons.B) == Buttons.B)
                inputstate.IgnoreButton(Buttons.B);

            // if it is in both
            if ((UsedButtons & Buttons.X) == Buttons.X)
                inputstate.IgnoreButton(Buttons.X);

            // if it is in both
            if ((UsedButtons & Buttons.Y) == Buttons.Y)
                inputstate.IgnoreButton(Buttons.Y);

            // if it is in both
            if ((UsedButtons & Buttons.Start) == Buttons.Start)
                inputstate.IgnoreButton(Buttons.Start);

            // if it is in both
            if ((UsedButtons & Buttons.Back) == Buttons.Back)
                inputstate.IgnoreButton(Buttons.Back);

            // if it is in both
            if ((UsedButtons & Buttons.LeftTrigger) == Buttons.LeftTrigger)
                inputstate.IgnoreButton(Buttons.LeftTrigger);

            // if it is in both
            if ((UsedButtons & Buttons.RightTrigger) == Buttons.RightTrigger)
                inputstate.IgnoreButton(Buttons.RightTrigger);

            // if it is in both
            if ((UsedButtons & Buttons.LeftShoulder) == Buttons.LeftShoulder)
                inputstate.IgnoreButton(Buttons.LeftShoulder);

            // if it is in both
            if ((UsedButtons & Buttons.RightShoulder) == Buttons.RightShoulder)
                inputstate.IgnoreButton(Buttons.RightShoulder);

            // if it is in both
            if ((UsedButtons & Buttons.LeftThumbstickDown) == Buttons.LeftThumbstickDown)
                inputstate.IgnoreButton(Buttons.LeftThumbstickDown);

            // if it is in both
            if ((UsedButtons & Buttons.LeftThumbstickUp) == Buttons.LeftThumbstickUp)
                inputstate.IgnoreButton(Buttons.LeftThumbstickUp);

            // if it is in both
            if ((UsedButtons & Buttons.LeftThumbstickLeft) == Buttons.LeftThumbstickLeft)
                inputstate.IgnoreButton(Buttons.LeftThumbstickLeft);

            // if it is in both
            if ((UsedButtons & Buttons.LeftThumbstickRight) == Buttons.LeftThumbstickRight)
                inputstate.IgnoreButton(Buttons.LeftThumbstickRight);

            // if it is in both
            if ((UsedButtons & Buttons.RightThumbstickDown) == Buttons.RightThumbstickDown)
                inputstate.IgnoreButton(Buttons.RightThumbstickDown);

            // if it is in both
            if ((UsedButtons & Buttons.RightThumbstickUp) == Buttons.RightThumbstickUp)
                inputstate.IgnoreButton(Buttons.RightThumbstickUp);

            // if it is in both
            if ((UsedButtons & Buttons.RightThumbstickLeft) == Buttons.RightThumbstickLeft)
                inputstate.IgnoreButton(Buttons.RightThumbstickLeft);

            // if it is in both
            if ((UsedButtons & Buttons.RightThumbstickRight) == Buttons.RightThumbstickRight)
                inputstate.IgnoreButton(Buttons.RightThumbstickRight);

            // if it is in both
            if ((UsedButtons & Buttons.DPadDown) == Buttons.DPadDown)
                inputstate.IgnoreButton(Buttons.DPadDown);

            // if it is in both
            if ((UsedButtons & Buttons.DPadUp) == Buttons.DPadUp)
                inputstate.IgnoreButton(Buttons.DPadUp);

            // if it is in both
            if ((UsedButtons & Buttons.DPadLeft) == Buttons.DPadLeft)
                inputstate.IgnoreButton(Buttons.DPadLeft);

            // if it is in both
            if ((UsedButtons & Buttons.DPadRight) == Buttons.DPadRight)
                inputstate.IgnoreButton(Buttons.DPadRight);

        }// end of FilterInputState() //////////////////////////////////


        /////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /////////////////////////////////////////////////////////////////////////////////////////////////////////////

        // posts the buy screen - purchase selection screen for submitting
        public static void PostBuyScreen(ScreenManager screenManager, PlayerIndex index)
        {
            BuyScreen menuScreen = new BuyScreen();
            // Tag is set before AddScreen, so the screen already holds its manager when it is
            // added.
            menuScreen.Tag = screenManager;
            screenManager.AddScreen(menuScreen, index);

        }// end of PostBuyScreen() //////////////////////////////////////////
               
        
        // returns a random happy animation
        public static AvatarAnimationPreset GetRandomHappyAnimation()
        {
            // possible animations
            AvatarAnimationPreset []     AvatarAnimations = new AvatarAnimationPreset[] {AvatarAnimationPreset.Clap,
                                                                                         AvatarAnimationPreset.Wave,
                                                                                         AvatarAnimationPreset.Celebrate};
            // random index
            int     iRandom = HELPER.m_Random.Next(AvatarAnimations.Length);

            return AvatarAnimations[iRandom];

        }// end of GetRandomHappyAnimation() /////////////////////////////////


        // returns a random standing animation
        public static AvatarAnimationPreset GetRandomStandAnimation()
        {
            // possible animations
            AvatarAnimationPreset[] AvatarAnimations = new AvatarAnimationPreset[] {AvatarAnimationPreset.Stand0, 
                                                                                    AvatarAnimationPreset.Stand1, 
                                                                                    AvatarAnimationPreset.Stand2, 
                                                                                    AvatarAnimationPreset.Stand3, 
                                                                                    AvatarAnimationPreset.Stand4, 
                                                                                    AvatarAnimationPreset.Stand5, 
                                                                                    AvatarAnimationPreset.Stand6, 
                                                                                    AvatarAnimationPreset.Stand7};
            // random index
            int     iRandom = HELPER.m_Random.Next(AvatarAnimations.Length);

            return AvatarAnimations[iRandom];

        }// end of GetRandomStandAnimation() ///////////////////////////////////////


        // a random animation in the animation list
        public static int GetRandomDanceAnimationInt(bool bLimitToTrialDances)
        {
            // Trial mode draws only from the first iNumTrialSongs entries. Random.Next returns 0
            // for a count of 0, so an empty list yields index 0, which the string version cannot
            // look up.
            int         iRandom = 0;
            
            // if only allow trial dances
            if(bLimitToTrialDances)
                iRandom = HELPER.m_Random.Next(GLOBALS.iNumTrialSongs);
            else
                iRandom = HELPER.m_Random.Next(GLOBALS.SharedFullAnimations.m_AnimationData.Count);

            return iRandom;
        }

        // return the name of a random animation
        public static string GetRandomDanceAnimationString(bool bLimitToTrialDances)
        {
            // random index
            int     iRandom = GetRandomDanceAnimationInt(bLimitToTrialDances);
            
            // return animation name
            return GLOBALS.SharedFullAnimations.m_AnimationData[iRandom].szName;

        }// end of GetRandomAnimation() ///////////////////////////////////////


        // return a string representing the timespan
        static public string HoursMinutesString(TimeSpan ts)
        {
            string minutesSeconds;

            // Minutes and seconds are always two digits, and hours are added only from one hour
            // up. For example, 90 s gives 01:30 and 3725 s gives 01:02:05. ts.Hours leaves out
            // whole days, so 25 hours shows as 01.
            minutesSeconds = ts.Minutes.ToString("D2") + ":" + ts.Seconds.ToString("D2");

            if (ts.TotalHours >= 1.0)
            {
                minutesSeconds = ts.Hours.ToString("D2") + ":" + minutesSeconds;
            }

            return minutesSeconds;
        }

        // returns volume levels based on media player input
        static public float Volume()
        {
            // check to see media player input first
            if (MediaPlayer.GameHasControl == true)
            {
                // Levels are measured only while the game has control of the media player.
                VisualizationData visualizationData = new VisualizationData();
                MediaPlayer.GetVisualizationData(visualizationData);
                // All frequency bands of the current sample are averaged into one level.
                return visualizationData.Frequencies.Average();
            }
            else
            {
                // Without control, a fixed 1.0 is returned instead of a measured level.
                return 1.0f;
            }
        }

        // returns a string that can be rendered by the passed in font
        static public string GetCleanedText(string szText, SpriteFont font)
        {
            // The output has the same length as the input. Each character the font cannot draw
            // becomes '*', so drawing the result with this font never meets a missing glyph.
            char[] sanitizedText = new char[szText.Length];
            for ( int i = 0; i < szText.Length; i++)
            {
                if (font.Characters.Contains(szText[i]))
                {
                    sanitizedText[i] = szText[i];
                }
                else
                {
                    sanitizedText[i] = '*';
                }
            }

            return new string( sanitizedText );
        }// end of GetCleanedText //////////////////////////////////


        // draws help glyphs, at the bottom center of the screen
        public static void DrawHelpGlyphs(SpriteBatch sb, HELPGLYPHS hg, float fTransitionAlpha)
        {
            DrawHelpGlyphs(sb, hg, fTransitionAlpha, true);
        }
        public static void DrawHelpGlyphs(SpriteBatch sb, HELPGLYPHS hg, float fTransitionAlpha, bool bSpriteBatchBeginEnd)
        {
            DrawHelpGlyphs(sb, hg.TextureAndString, hg.fButtonSize, hg.fHelpTextScale, hg.vStartPositionAdjustment, fTransitionAlpha, bSpriteBatchBeginEnd);
        }

        // draws the help glyphs -- make sure you call HELPER.FilterInputState first to make sure only valid glyphs pass into this function
        public static void DrawHelpGlyphs(SpriteBatch sb, List<TEXTUREANDSTRING> p_TextureAndString, float p_fButtonSize, float p_fHelpTextScale, Vector2 vStartPositionAdjustment, float fAlpha, bool bSpriteBatchBeginEnd)
        {
            // do nothing
            if (p_TextureAndString.Count == 0)
                return;


            // assumptions
            float fMarginFromLeft = 28.0f;      // logical units margin from left side of screen
            eFonts Font = GLOBALS.FontHelpGlyphs;
            int iNumLines = p_TextureAndString.Count;

            // calculate the total amount of logical space needed to place letters vertically
            float fHelpTextOffset = SharedFonts.GetSpritefontFromEnum(Font).LineSpacing;               // font height
            // The text height goes from font line spacing in pixels, times the text scale, to
            // logical units, and is then scaled by ScaleFactorVs640, matching the scale DrawString
            // gets below.
            fHelpTextOffset *= p_fHelpTextScale;                                                       // scaled by how much we scale the font
            fHelpTextOffset = ScreenMath.ScreenToLogicalSize(fHelpTextOffset);                         // convert to "logical" units
            fHelpTextOffset *= ScreenMath.ScaleFactorVs640();                                          // then by ScaleFactor, which convers from screen size to what the game was designed for
            
            // find the top and the left of where we will draw
            float fRightOfMax = GLOBALS.fSafeAreaPercentage * GLOBALS.fLogicalScreenHeight / 2.0f;
            // The block is bottom-aligned: it ends at the bottom of the safe area and starts 1.2
            // button sizes per line above it. With a safe fraction of 0.9 and a logical height of
            // 150, the bottom is 67.5, and three rows of size-10 buttons start at 67.5 - 36 =
            // 31.5.
            float fButtonTop = fRightOfMax - p_fButtonSize * iNumLines * 1.20f;
            // The right edge is 200 logical units times half the safe fraction, e.g. 90 at 0.9.
            // The button centers sit half a button in from that, then fMarginFromLeft further
            // left.
            float fMaxWidthX = 200.0f * GLOBALS.fSafeAreaPercentage / 2.0f;
            float fMaxStartPositionX = fMaxWidthX - p_fButtonSize / 2.0f;

            // apply adjustment value
            fMaxStartPositionX += vStartPositionAdjustment.X;
            fButtonTop += vStartPositionAdjustment.Y;

            // the position is handled in logical screen space for this function
            Vector2 vStartPosition = new Vector2(fMaxStartPositionX - fMarginFromLeft, fButtonTop);

            // the help text is offset only in the height direction, and off center by half the button size
            Vector2 vHelpTextOffset = new Vector2((p_fButtonSize + 2.0f) / 2.0f, -fHelpTextOffset / 2.0f);


            // call spritebatch begin if bool
            if (bSpriteBatchBeginEnd)
                sb.Begin();
            
            // DRAW STUFF!!!
            Microsoft.Xna.Framework.Graphics.Color c = Microsoft.Xna.Framework.Graphics.Color.White;    // base color to draw texture with 
            // fAlpha is cast straight to a byte, so it is expected in 0 to 255, the range of
            // GameScreen.TransitionAlpha. Only alpha changes; the color stays white.
            c.A = (byte)fAlpha;                                                                                 // apply fake-transition alpha
            // Each label sits half a button plus one unit right of its button center and half a
            // line up, which centers the line on the button.
            HELPER.DrawHelpGlyphs(sb, p_TextureAndString, vStartPosition, vHelpTextOffset, eFontJustification.Left, p_fButtonSize, p_fHelpTextScale, c);

            // call spritebatch end if bool
            if (bSpriteBatchBeginEnd)
                sb.End();

        }// end of DrawHelpGlyphs() ////////////////////////////////////////////


        // the meat of drawing the help glyphs
        public static void DrawHelpGlyphs(SpriteBatch sb, List<TEXTUREANDSTRING> p_TextureAndString, Vector2 vStartPosition, Vector2 vHelpTextOffset, eFontJustification eJust, float fButtonSize, float fHelpTextScale, Color c)
        {
            // Two passes: every button sprite first, then every label, so in submission order no
            // later sprite covers an earlier label.
            for(int j = 0; j < 2; j++)
            {   
                // reset the start position
                Vector2 vPosTexture = vStartPosition;
                // Both positions reset on each pass, so the label rows line up with the sprite
                // rows from the first pass.
                Vector2 vPosString = vStartPosition + vHelpTextOffset;

                
                // iterate through all texture/strings
                foreach (TEXTUREANDSTRING i in p_TextureAndString)
                {
                    if (j == 0)
                        HELPER.DrawSprite(sb, i.tex, fButtonSize, vPosTexture, 0.0f, SpriteEffects.None, c);
                    else
                    {
                        SharedFonts.DrawString(sb, GLOBALS.FontHelpGlyphs, i.sz, vPosString, c, fHelpTextScale * ScreenMath.ScaleFactorVs640(), eJust, false);
                    }
                
                    // advance position
                    vPosTexture.Y += (fButtonSize * 1.20f);
                    // Rows are 1.2 button sizes apart, the same pitch the caller used for the
                    // block height.
                    vPosString.Y += (fButtonSize * 1.20f);
                }
            }

        }// end of DrawHelpGlyphs() //////////////////////////////////


        // render a loading-type screen, with the only component being the texture and some text on one/two lines, centered in the center of the screen
        public static void RenderLoadingScreen(SpriteBatch spriteBatch, Texture2D tex, string szLine1, string szLine2)
        {
            // Clears, draws and presents by itself, so one call puts a finished frame on screen
            // without waiting for the next Draw.
            GLOBALS.GraphicsDevice.Clear(Color.Black);

            spriteBatch.Begin();
            // The texture spans the full logical width, centered on the origin.
            HELPER.DrawSprite(spriteBatch, tex, ScreenMath.m_vLogicalScreenDims.X, Vector2.Zero, 0.0f, SpriteEffects.None, Microsoft.Xna.Framework.Graphics.Color.White);

            SharedFonts.DrawString(spriteBatch, GLOBALS.FontLoadingScreen, szLine1, new Vector2(0, -40.0f), GLOBALS.FontLoadingScreenColor, 0.25f * ScreenMath.ScaleFactorVs640(), eFontJustification.Center, false);
            SharedFonts.DrawString(spriteBatch, GLOBALS.FontLoadingScreen, szLine2, new Vector2(0, -30.0f), GLOBALS.FontLoadingScreenColor, 0.25f * ScreenMath.ScaleFactorVs640(), eFontJustification.Center, false);

            spriteBatch.End();
            GLOBALS.GraphicsDevice.Present();

        }// end of RenderLoadingScreen() ///////////////////////////////////


        // draws console debug text
        // pass -1 for iMS to draw forever
        public static void DrawExceptionText(SpriteBatch spriteBatch, Exception e, int iMS)
        {
            Vector2 vPos = -ScreenMath.m_vLogicalScreenDims / 2.0f * GLOBALS.fSafeAreaPercentage;
            float fScale = 0.15f;

            string displayString = e.Message + "\n" + e.StackTrace + "\n" + e.InnerException + "\nDoesStorageDeviceExist: " + (GLOBALS.StorageDevice != null).ToString();
                                
            
            // timer
            Timer t = new Timer();

            // if -1, timeout lasts until (a) end of time, or (b) operator intervention
            int iEnd = (iMS != -1) ? iMS : int.MaxValue;


            // draw
            do
            {
                // This loop blocks the calling thread, redrawing and presenting every 66 ms
                // (1000/15 in integer math) until iMS has elapsed. Because it is a do-while, at
                // least one frame shows even for 0. With -1 the limit is int.MaxValue ms, about
                // 24.8 days.
                GLOBALS.GraphicsDevice.Clear(Color.Black);

                spriteBatch.Begin();
                SharedFonts.DrawString(spriteBatch, GLOBALS.FontLoadingScreen, displayString, vPos, Color.White, fScale, eFontJustification.Left, false);
                spriteBatch.End();
                GLOBALS.GraphicsDevice.Present();
                
                // 15 fps
                Thread.Sleep(1000/15);

            } while (t.GetElapsedMS() < iEnd);

        }// end of DrawExceptionText() ///////////////////////////////////////


        // draws a debug exception and then ends
        public static void DrawExceptionTextForever(SpriteBatch spriteBatch, Exception e)
        {
            HELPER.DrawExceptionText(spriteBatch, e, -1);
        }


        // returns the directional pad position given gamepadstate, or none
        public static StickPos GetStickPos(ref GamePadState gs)
        {
            // iterate through smallest==0 to biggest==biggest
            for (int i = (int)StickPos.None; i <= (int)StickPos.Right; i++)
                if (HELPER.IsStickPos(ref gs, (StickPos)i))
                    return (StickPos)i;

            // otherwise return none
            return StickPos.None;

        }// end of GetStickPos() //////////////////////////////////////////


        // returns t/f if some stick position is used
        public static bool IsStickPos(ref GamePadState gs, StickPos stickPos)
        {
            // for each possible
            switch (stickPos)
            {
                case StickPos.UpLeft:
                    // A diagonal needs both directions from the same source, so stick up with
                    // D-pad left does not count as UpLeft.
                    if (HELPER.IsButtonDown(ref gs, Buttons.LeftThumbstickUp) && HELPER.IsButtonDown(ref gs, Buttons.LeftThumbstickLeft))
                        return true;
                    else if (HELPER.IsButtonDown(ref gs, Buttons.DPadUp) && HELPER.IsButtonDown(ref gs, Buttons.DPadLeft))
                        return true;

                    break;

                case StickPos.UpRight:
                    if (HELPER.IsButtonDown(ref gs, Buttons.LeftThumbstickUp) && HELPER.IsButtonDown(ref gs, Buttons.LeftThumbstickRight))
                        return true;
                    else if (HELPER.IsButtonDown(ref gs, Buttons.DPadUp) && HELPER.IsButtonDown(ref gs, Buttons.DPadRight))
                        return true;

                    break;

                case StickPos.DownLeft:
                    if (HELPER.IsButtonDown(ref gs, Buttons.LeftThumbstickDown) && HELPER.IsButtonDown(ref gs, Buttons.LeftThumbstickLeft))
                        return true;
                    else if (HELPER.IsButtonDown(ref gs, Buttons.DPadDown) && HELPER.IsButtonDown(ref gs, Buttons.DPadLeft))
                        return true;

                    break;

                case StickPos.DownRight:
                    if (HELPER.IsButtonDown(ref gs, Buttons.LeftThumbstickDown) && HELPER.IsButtonDown(ref gs, Buttons.LeftThumbstickRight))
                        return true;
                    else if (HELPER.IsButtonDown(ref gs, Buttons.DPadDown) && HELPER.IsButtonDown(ref gs, Buttons.DPadRight))
                        return true;

                    break;

                case StickPos.Up:
                    if (HELPER.IsButtonDown(ref gs, Buttons.LeftThumbstickUp))
                        return true;
                    else if (HELPER.IsButtonDown(ref gs, Buttons.DPadUp))
                        return true;

                    break;

                case StickPos.Down:
                    if (HELPER.IsButtonDown(ref gs, Buttons.LeftThumbstickDown))
                        return true;
                    else if (HELPER.IsButtonDown(ref gs, Buttons.DPadDown))
                        return true;

                    break;

                case StickPos.Left:
                    if (HELPER.IsButtonDown(ref gs, Buttons.LeftThumbstickLeft))
                        return true;
                    else if (HELPER.IsButtonDown(ref gs, Buttons.DPadLeft))
                        return true;

                    break;

                case StickPos.Right:
                    if (HELPER.IsButtonDown(ref gs, Buttons.LeftThumbstickRight))
                        return true;
                    else if (HELPER.IsButtonDown(ref gs, Buttons.DPadRight))
                        return true;

                    break;

                // GetStickPos tests this first and returns the first match in StickPos order. This
                // case holds only when no left-stick or D-pad direction is held; the right stick
                // and other buttons are ignored.
                case StickPos.None:
                    // return true if everything is none!!!
                    if (HELPER.IsButtonDown(ref gs, Buttons.LeftThumbstickRight) == false &&
                        HELPER.IsButtonDown(ref gs, Buttons.LeftThumbstickLeft) == false &&
                        HELPER.IsButtonDown(ref gs, Buttons.LeftThumbstickUp) == false &&
                        HELPER.IsButtonDown(ref gs, Buttons.LeftThumbstickDown) == false &&
                        HELPER.IsButtonDown(ref gs, Buttons.DPadLeft) == false &&
                        HELPER.IsButtonDown(ref gs, Buttons.DPadRight) == false &&
                        HELPER.IsButtonDown(ref gs, Buttons.DPadUp) == false &&
                        HELPER.IsButtonDown(ref gs, Buttons.DPadDown) == false)
                        return true;

                    break;
            }

            // else return false
            return false;

        }// end of IsStickPos() ///////////////////////////////////////////////


        // determines if a button is down or not, with the virtual twist of being able to split up a xinput or ds3 stick into two directional buttons
        // virtual stick twist is now obselete , because the left stick and the directional pad dont need to be preserved on the old position map, but leaving it in 
        // for future (stubbornness)
        public static bool IsButtonDown(ref GamePadState gamePadState, Buttons buttons)
        {
            // for each button
            switch (buttons)
            {
                case Buttons.LeftThumbstickUp:
                    // Stick directions compare against GLOBALS.fDeadZone with a strict test, so a
                    // value exactly at the dead zone is not pressed. Each axis is tested alone, so
                    // a diagonal reads as two buttons.
                    return (gamePadState.ThumbSticks.Left.Y > GLOBALS.fDeadZone);

                case Buttons.LeftThumbstickDown:
                    return (gamePadState.ThumbSticks.Left.Y < -GLOBALS.fDeadZone);

                case Buttons.LeftThumbstickRight:
                    return (gamePadState.ThumbSticks.Left.X > GLOBALS.fDeadZone);

                case Buttons.LeftThumbstickLeft:
                    return (gamePadState.ThumbSticks.Left.X < -GLOBALS.fDeadZone);

                case Buttons.RightThumbstickUp:
                    return (gamePadState.ThumbSticks.Right.Y > GLOBALS.fDeadZone);

                case Buttons.RightThumbstickDown:
                    return (gamePadState.ThumbSticks.Right.Y < -GLOBALS.fDeadZone);

                case Buttons.RightThumbstickRight:
                    return (gamePadState.ThumbSticks.Right.X > GLOBALS.fDeadZone);

                case Buttons.RightThumbstickLeft:
                    return (gamePadState.ThumbSticks.Right.X < -GLOBALS.fDeadZone);

                default:
                    // Every other button, triggers included, uses the gamepad's own IsButtonDown.
                    return (gamePadState.IsButtonDown(buttons));
            }


        }// end of IsButtonDown() /////////////////////////////////////////////

        // returns IsButtonDown()'s boolean NOT
        public static bool IsButtonUp(ref GamePadState gamePadState, Buttons buttons)
        {
            return !IsButtonDown(ref gamePadState, buttons);
        }


        // returns true if the viewport is 800 pixels wide or less, which we are treating as the TV setting for the debug version
        public static bool LowRes()
        {
            // Width 800 counts as low resolution. For example, 800x600 and 640x480 count, and
            // 1280x720 does not.
            return (GLOBALS.GraphicsDevice.Viewport.Width <= 800);

        }// end of LowRes() ////////////////////////////////////////////////



        // debug-only hook for asserting that all elements in a list are unique (does nothing)
        [System.Diagnostics.ConditionalAttribute("DEBUG")]   
        public static void AssertNoDupes<T>(List<T> l1)
        {
        }// end of AssertNoDupes() ////////////////////////////////////////////////////
    }
    /////////////////////////////////////////////////////////////////////////////////
    /////////////////////////////////////////////////////////////////////////////////




}// end of namespace
///////////////////////////////////////////////////////////////////////////////
///////////////////////////////////////////////////////////////////////////////
///////////////////////////////////////////////////////////////////////////////
///////////////////////////////////////////////////////////////////////////////
