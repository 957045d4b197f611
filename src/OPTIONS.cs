/*
 * Stores the user's display, camera, music and lighting settings, and writes them to or reads them
 * from a binary file in the storage location given by GLOBALS.StorageDevice. The file holds a
 * version integer followed by each setting in a fixed order, and Load must read in exactly the
 * order Save writes. Load deletes a file that has another version or that throws while being read.
 * Both methods dispose the storage container they get, if there is one, before returning.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Audio;


namespace GameStateManagement
{
    /// <summary>
    /// As a struct, each copy is independent: calling Load or SetDefaults on a copy leaves the
    /// original unchanged.
    /// </summary>
    struct OPTIONS
    {
        public LightingDesc lightingDesc;
        public int iDanceFloor
        {
            get { return _iDanceFloor; }
            set { _iDanceFloor = value; }
        }

        public GLOBALS.PictureMode PictureMode
        {
            get { return _PictureMode; }
            set { _PictureMode = value; }
        }

        public CameraControlType cct
        {
            get { return _cct; }
            set { _cct = value; }
        }
        public bool bShuffleCustomMusic
        {
            get { return _bShuffleCustomMusic; }
            set { _bShuffleCustomMusic = value; }
        }
        public bool bInvertXAxis
        {
            get { return _bInvertXAxis; }
            set { _bInvertXAxis = value; }
        }
        public bool bInvertYAxis
        {
            get { return _bInvertYAxis; }
            set { _bInvertYAxis = value; }
        }
        public int iFieldOfView
        {
            get { return _iFieldOfView; }
            set 
            {
                // Values outside GLOBALS.iFieldOfViewMin..iFieldOfViewMax throw, and this also
                // applies during SetDefaults and Load because both assign through this setter.
                if (value > GLOBALS.iFieldOfViewMax || value < GLOBALS.iFieldOfViewMin) throw new Exception("Invalid iFieldOfView value" + value);
                _iFieldOfView = value;
            }
        }
        public int iAutoOrbitSpeed
        {
            get { return _iAutoOrbitSpeed; }
            set 
            {
                // The range check uses GLOBALS.iVolumeThreshholdMin..Max, and values outside it
                // throw.
                if (value > GLOBALS.iVolumeThreshholdMax || value < GLOBALS.iVolumeThreshholdMin) throw new Exception("Invalid AutoOrbit speed value" + value);
                _iAutoOrbitSpeed = value;
            }
        }
        public AutoOrbitDirection autoOrbitDirection
        {
            get { return _autoOrbitDirection; }
            set { _autoOrbitDirection = value; }
        }

        int _iDanceFloor;
        GLOBALS.PictureMode _PictureMode;
        CameraControlType _cct;
        bool _bShuffleCustomMusic;
        bool _bInvertXAxis;
        bool _bInvertYAxis;
        int _iFieldOfView;
        int _iAutoOrbitSpeed;
        AutoOrbitDirection _autoOrbitDirection;

        /// <summary>
        /// Assigns through the property setters, so 35 and 5 must fall inside their GLOBALS ranges
        /// or this method throws.
        /// </summary>
        public void SetDefaults()
        {
            lightingDesc = LightingDesc.Default;
            iDanceFloor = 0;
            PictureMode = GLOBALS.PictureMode.Default;
            cct = CameraControlType.OrbitAuto;
            bShuffleCustomMusic = false;
            bInvertXAxis = false;
            bInvertYAxis = false;
            iFieldOfView = 35;
            iAutoOrbitSpeed = 5;
            autoOrbitDirection = AutoOrbitDirection.Right;
        }

        public void Save()
        {
            System.IO.FileStream C = null;
            System.IO.BinaryWriter WriteToStorage = null;
            StorageContainer container = null;
            bool bSuccess = true;
            // Gets the full path and the storage container; the container is disposed at the end
            // whether or not writing succeeded.
            string szFilenameWithFullPath =
                HELPER.GetFullPathFromFilename(GLOBALS.StorageDevice, GLOBALS.szOptionsFileName, out container);

            //open file
            try
            {
                // FileMode.Create overwrites any existing options file.
                C = System.IO.File.Open(szFilenameWithFullPath, System.IO.FileMode.Create);
            }
            catch (Exception)
            {
                // If the file cannot be opened, writing is skipped; Save returns no result to its
                // caller.
                bSuccess = false;
            }

            if (bSuccess)
            {
                try
                {
                    //write data
                    WriteToStorage = new System.IO.BinaryWriter(C);
                    // The version comes first so Load can reject a file written in another layout
                    // before reading any setting.
                    WriteToStorage.Write(GLOBALS.iOptionsVersion);
                    WriteToStorage.Write(iDanceFloor);
                    // Enums are stored as their int values and cast back on load.
                    WriteToStorage.Write((int)PictureMode);
                    WriteToStorage.Write((int)cct);
                    WriteToStorage.Write(bShuffleCustomMusic);
                    WriteToStorage.Write(bInvertXAxis);
                    WriteToStorage.Write(bInvertYAxis);
                    WriteToStorage.Write(iFieldOfView);
                    WriteToStorage.Write(iAutoOrbitSpeed);
                    WriteToStorage.Write((int)(autoOrbitDirection));
                    // The five lighting fields end the record; Load rebuilds them into a local
                    // LightingDesc in the same order.
                    WriteToStorage.Write((int)(lightingDesc.LightingStyle));
                    WriteToStorage.Write(lightingDesc.iSpeed);
                    WriteToStorage.Write(lightingDesc.iIntensity);
                    WriteToStorage.Write((int)(lightingDesc.LightingColor));
                    WriteToStorage.Write((int)(lightingDesc.LightDirection));

                    WriteToStorage.Close();
                }
                catch (Exception)
                {
                    bSuccess = false;
                }
                finally
                {
                    // The stream is closed in finally so it is released even when a write throws.
                    C.Close();
                }
            }

            if (container != null)
            {
                container.Dispose();
            }
        }

        public bool Load()
        {
            bool bSuccess = true;
            // Set when the version differs or reading throws; such a file is deleted below.
            bool bOldRecord = false;
            System.IO.FileStream C = null;
            System.IO.BinaryReader ReadFromStorage = null;
            StorageContainer container = null;
            bool bFileExists = false;
            string szFilenameWithFullPath =
                HELPER.GetFullPathFromFilename(GLOBALS.StorageDevice, GLOBALS.szOptionsFileName, out container);
            // Lighting values go into this local copy and are assigned to lightingDesc only after
            // all five have been read.
            LightingDesc ld = LightingDesc.Default;

            //ensure the file exists for the proper game and user
            if (System.IO.File.Exists(szFilenameWithFullPath))
            {
                // Without a container the file is not opened, and Load returns false.
                if (container != null)
                {
                    //open file
                    try
                    {
                        C = System.IO.File.Open(szFilenameWithFullPath, System.IO.FileMode.Open);
                    }
                    catch (Exception)
                    {
                        bSuccess = false;
                    }

                    if (bSuccess)
                    {
                        //load data
                        try
                        {
                            ReadFromStorage = new System.IO.BinaryReader(C);

                            //check version.  If older than current version, delete record
                            int iFileVersion = ReadFromStorage.ReadInt32();
                            // Any other version, older or newer, is treated as stale: nothing more
                            // is read and the file is removed.
                            if (iFileVersion != GLOBALS.iOptionsVersion)
                            {
                                bOldRecord = true;
                            }
                            else
                            {

                                iDanceFloor = ReadFromStorage.ReadInt32();
                                PictureMode = (GLOBALS.PictureMode)ReadFromStorage.ReadInt32();
                                cct = (CameraControlType)ReadFromStorage.ReadInt32();
                                bShuffleCustomMusic = ReadFromStorage.ReadBoolean();
                                bInvertXAxis = ReadFromStorage.ReadBoolean();
                                bInvertYAxis = ReadFromStorage.ReadBoolean();
                                // A stored field of view or orbit speed outside its range makes
                                // the setter throw, and the catch below then treats the file as a
                                // stale record.
                                iFieldOfView = ReadFromStorage.ReadInt32();
                                iAutoOrbitSpeed = ReadFromStorage.ReadInt32();
                                autoOrbitDirection = (AutoOrbitDirection)ReadFromStorage.ReadInt32();

                                ld.LightingStyle = (eLightingStyle)ReadFromStorage.ReadInt32();
                                ld.iSpeed = ReadFromStorage.ReadInt32();
                                ld.iIntensity = ReadFromStorage.ReadInt32();
                                ld.LightingColor = (eLightingColor)ReadFromStorage.ReadInt32();
                                ld.LightDirection = (eLightDirection)ReadFromStorage.ReadInt32();
                                lightingDesc = ld;

                                // Only a full read of a current-version record makes Load return
                                // true.
                                bFileExists = true;
                            }
                            ReadFromStorage.Close();
                        }
                        catch (Exception)
                        {
                            bOldRecord = true;
                        }
                        finally
                        {
                            // Closing again after the Close in the try covers the case where a
                            // read threw before reaching it.
                            if (ReadFromStorage != null)
                                ReadFromStorage.Close();
                        }

                        if (bOldRecord)
                        {
                            try
                            {
                                // Errors while deleting are ignored, and Load still returns false.
                                System.IO.File.Delete(szFilenameWithFullPath);
                            }
                            catch (Exception)
                            {

                            }
                        }
                    }
                }
            }

            if (container != null)
            {
                container.Dispose();
            }

            // True means every setting was just read from a current-version file; false means no
            // complete record was read.
            return bFileExists;
        }
    }
}
