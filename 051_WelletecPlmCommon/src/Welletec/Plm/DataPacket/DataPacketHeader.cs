using System;
using System.Runtime.InteropServices;

namespace Welletec.Plm.DataPacket
{
    [Flags]
    internal enum DataPacketProperties : uint
    {
        None = 0,
        IncludeMetadata = 1,
        ContainDataOffset = 2
    }

    /// <summary>
    /// Fixed 24-byte header that opens a MIDAS data packet, packed as written by MidasPacketWriter.WriteHeader.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct DataPacketHeader
    {
        public uint MagicNo;
        public ushort MajorVer;
        public ushort MinorVer;
        public uint HeaderSize;
        public ushort ColumnCount;
        public uint RowCount;
        public DataPacketProperties Properties;
        public ushort DataOffset;
    }
}
