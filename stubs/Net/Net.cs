// Stand-in for XNA Game Studio 3.1 networking (Microsoft.Xna.Framework.Net), written for this project:
// packets are read and written like BinaryReader/BinaryWriter over a buffer; the session types exist for the
// signatures that name them. There is no network here.
using System.IO;

namespace Microsoft.Xna.Framework.Net
{
    public enum NetworkSessionType
    {
        Local,
        SystemLink,
        PlayerMatch,
        Ranked,
    }

    public class GamerJoinedEventArgs { }
    public class AvailableNetworkSession { }
    public class AvailableNetworkSessionCollection { }

    public class PacketWriter : BinaryWriter
    {
        public PacketWriter() : base(new MemoryStream()) { }

        public int Length { get { return (int)BaseStream.Length; } }
        public int Position { get { return (int)BaseStream.Position; } }

        internal byte[] ToArray() { return ((MemoryStream)BaseStream).ToArray(); }
    }

    public class PacketReader : BinaryReader
    {
        // what a session would deliver of another gamer's packet
        internal PacketReader(byte[] data) : base(new MemoryStream(data)) { }

        public int Length { get { return (int)BaseStream.Length; } }
        public int Position { get { return (int)BaseStream.Position; } }
    }
}
