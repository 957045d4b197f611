/*
 * Checks that an AvatarAndOwner record survives a write and read back, both through BinaryWriter
 * and BinaryReader over a memory stream and through PacketWriter and PacketReader. It also checks
 * that a packet cut short still reads the raw avatar bytes it holds. Record builds one record from
 * a random avatar description, and AssertSame compares the fields, hash and raw bytes.
 */
using GameStateManagement;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;

namespace Tests;

public class AvatarAndOwnerJobTests
{
    static AvatarAndOwner Record()
    {
        byte[] data = AvatarDescription.CreateRandom().Description;
        return new AvatarAndOwner("Dancer", "Nice moves", 7, ref data, new DateTime(2009, 6, 1, 12, 0, 0, DateTimeKind.Utc));
    }

    static void AssertSame(AvatarAndOwner expected, AvatarAndOwner actual)
    {
        Assert.Equal(expected.m_szGamerTagOwner, actual.m_szGamerTagOwner);
        Assert.Equal(expected.m_szCommentFromOwner, actual.m_szCommentFromOwner);
        Assert.Equal(expected.m_uiMedals, actual.m_uiMedals);
        Assert.Equal(expected.m_dtAvatarSubmittedTimestamp, actual.m_dtAvatarSubmittedTimestamp);
        Assert.Equal(expected.m_uiHash, actual.m_uiHash);
        Assert.Equal(expected.m_bRawData, actual.m_bRawData);
        Assert.True(actual.IsPlayerAvatar());
    }

    [Fact]
    public void RecordsRoundTripThroughFilesAndPackets()
    {
        AvatarAndOwner original = Record();

        MemoryStream file = new();
        original.WriteToFile(new BinaryWriter(file));
        // Writing leaves the stream at its end. Rewinding is what lets the reader see the record.
        file.Position = 0;
        AvatarAndOwner fromFile = new();
        fromFile.ReadFromFile(new BinaryReader(file));
        AssertSame(original, fromFile);

        PacketWriter writer = new();
        original.WriteToPacket(writer);
        AvatarAndOwner fromPacket = new();
        fromPacket.ReadFromPacket(new PacketReader(writer.ToArray()));
        AssertSame(original, fromPacket);
    }

    [Fact]
    public void AShortRecordReadsOnlyTheBytesThatAreThere()
    {
        AvatarAndOwner original = Record();
        PacketWriter writer = new();
        original.WriteToPacket(writer);
        // The cut removes the last 100 bytes. The assert expects them to come from the raw avatar
        // data, with everything before them read intact.
        byte[] cut = writer.ToArray()[..^100];

        AvatarAndOwner fromPacket = new();
        fromPacket.ReadFromPacket(new PacketReader(cut));
        Assert.Equal(original.m_bRawData[..^100], fromPacket.m_bRawData);
    }
}
