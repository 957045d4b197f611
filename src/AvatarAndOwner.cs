/*
 * Holds one avatar's raw description bytes together with its owner's gamer tag, comment, medal
 * count, submission time and a hash, and moves that record to and from a file stream and a network
 * packet. WriteToFile/ReadFromFile and WriteToPacket/ReadFromPacket use the same field order:
 * owner tag, comment, medals, timestamp as a UTC file time Int64, hash, byte count, then the
 * bytes. Any change to that layout has to be made in all four methods together. The readers keep
 * the stored hash as read, while the copying constructor derives a fresh one.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework.GamerServices;
using System.IO;
using Microsoft.Xna.Framework.Net;
using GameStateManagement;

namespace GameStateManagement
{
    public class AvatarAndOwner
    {
        public string m_szGamerTagOwner;
        public string m_szCommentFromOwner;
        public UInt32 m_uiMedals;
        public DateTime m_dtAvatarSubmittedTimestamp;
        public UInt32 m_uiHash;
        /// <summary>
        /// Serialized avatar description; it is null after the default constructor, so the writers
        /// and GetGender need it set first.
        /// </summary>
        public byte[] m_bRawData;

        #region ctor(s)

        public AvatarAndOwner()
        {
            m_szGamerTagOwner = "";
            m_szCommentFromOwner = "";
            m_uiMedals = 0;
            m_bRawData = null;
            m_uiHash = 0;

            m_dtAvatarSubmittedTimestamp = HELPER.MinUTCValue();
        }


        public AvatarAndOwner ReturnCopy()
        {
            // The ref argument is only read, because the constructor allocates its own array, so
            // the copy shares no byte buffer with this object. The hash is recomputed from the
            // bytes and timestamp instead of copied from m_uiHash.
            AvatarAndOwner copyAAO = new AvatarAndOwner(m_szGamerTagOwner, m_szCommentFromOwner, m_uiMedals, ref m_bRawData, m_dtAvatarSubmittedTimestamp);

            return copyAAO;
        }

        public AvatarAndOwner(string szGamerTagOwner, string szCommentFromOwner, UInt32 uiMedals, ref byte[] bRawData, DateTime dateTime)
        {
            m_szGamerTagOwner = szGamerTagOwner;
            m_szCommentFromOwner = szCommentFromOwner;
            m_uiMedals = uiMedals;

            // Element-by-element copy, so later edits to the caller's array don't reach this
            // object.
            m_bRawData = new byte[bRawData.Length];
            for (int i = 0; i < bRawData.Length; i++)
            {
                m_bRawData[i] = bRawData[i];
            }
            m_dtAvatarSubmittedTimestamp = dateTime;

            // avatar data and timestamp are sufficient as a unique identifier
            m_uiHash = HELPER.GenerateHashForBytesAndTimestamp(m_bRawData, dateTime);
        }
        #endregion

        public bool IsPlayerAvatar()
        {
            // Any owner tag other than GLOBALS.szRandomAvatarName, as compared by
            // HELPER.StringsAreIdenticalI, counts as a player's avatar.
            return (!HELPER.StringsAreIdenticalI(m_szGamerTagOwner, GLOBALS.szRandomAvatarName));
        }

        public void ReadFromFile(BinaryReader r)
        {
            m_szGamerTagOwner = r.ReadString();
            m_szCommentFromOwner = r.ReadString();
            m_uiMedals = r.ReadUInt32();

            Int64 iTime = r.ReadInt64();
            m_dtAvatarSubmittedTimestamp = DateTime.FromFileTimeUtc(iTime);
            m_uiHash = r.ReadUInt32();

            int iSize = r.ReadInt32();
            if (r.BaseStream.CanSeek)
            {
                long lRemaining = r.BaseStream.Length - r.BaseStream.Position;
                // On a seekable stream the stored length is clamped to the bytes left, e.g. a
                // stored length of 1000 with 600 bytes remaining reads 600.
                if (iSize > lRemaining)
                    iSize = (int)lRemaining;
            }
            m_bRawData = r.ReadBytes(iSize);
        }

        public void WriteToFile(BinaryWriter w)
        {
            // assuming that everything has been properly initialized and written before calling this function
            w.Write(m_szGamerTagOwner);
            w.Write(m_szCommentFromOwner);
            w.Write(m_uiMedals);

            // Stored as UTC file time so ReadFromFile can rebuild the same instant with
            // DateTime.FromFileTimeUtc whatever the local time zone.
            Int64 iTime = m_dtAvatarSubmittedTimestamp.ToFileTimeUtc();

            w.Write(iTime);
            w.Write(m_uiHash);

            w.Write(m_bRawData.Length);
            w.Write(m_bRawData);
        }

        public void WriteToPacket(PacketWriter w)
        {
            // assuming that everything has been properly initialized and written before calling this function
            w.Write(m_szGamerTagOwner);
            w.Write(m_szCommentFromOwner);
            w.Write(m_uiMedals);
            w.Write(m_dtAvatarSubmittedTimestamp.ToFileTimeUtc());
            w.Write(m_uiHash);

            w.Write(m_bRawData.Length);
            w.Write(m_bRawData);
        }

        public void ReadFromPacket(PacketReader r)
        {
            m_szGamerTagOwner = r.ReadString();
            m_szCommentFromOwner = r.ReadString();
            m_uiMedals = r.ReadUInt32();

            Int64 iTime = r.ReadInt64();
            m_dtAvatarSubmittedTimestamp = DateTime.FromFileTimeUtc(iTime);
            m_uiHash = r.ReadUInt32();

            int iSize = r.ReadInt32();
            // PacketReader exposes Length and Position directly, so this clamp runs on every read,
            // unlike the seek check in ReadFromFile.
            long lRemaining = (long)r.Length - r.Position;
            if (iSize > lRemaining)
                iSize = (int)lRemaining;
            m_bRawData = r.ReadBytes(iSize);
        }


        // return the eGender()
        public eGender GetGender()
        {
            // Create an avatar description from the RGBA data

            AvatarDescription avatarDescription = new AvatarDescription(m_bRawData);
            // Any body type other than Female or Male maps to eGender.Unset.
            switch (avatarDescription.BodyType)
            {
                case AvatarBodyType.Female:
                    {
                        return eGender.Female;
                    }
                case AvatarBodyType.Male:
                    {
                        return eGender.Male;
                    }
                default:
                    {
                        return eGender.Unset;
                    }

            }
        }

    }
}
