/*
 * Serializes a table into one binary packet: row values are appended to an in-memory stream as
 * they are written, and the header and column descriptors are built only when the packet is
 * requested and are placed in front of the rows. NewRow opens each row by writing a status byte
 * and null-flag bytes. PutField calls then append that row's values back to back with no
 * separators, so only their order and types place them. PutNull writes no value; it only patches
 * the current row's flags. GetDataPacket pairs the counted rows with the given column list.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace Welletec.Plm.DataPacket
{
    internal class MidasPacketWriter : IDisposable
    {
        /// <summary>
        /// Describes one column for the metadata: WriteColumns reads its name, the flag bits of
        /// MidasType, MaxLength for WIDTH, and DataType, ModelType and IsUnicode to choose a
        /// SUBTYPE.
        /// </summary>
        public class Column
        {
            public Column(string columnName, Type modelType, TypeCode dataType, uint midasType, int maxLength, bool isUnicode)
            {
                ColumnName = columnName;
                ModelType = modelType;
                DataType = dataType;
                MidasType = midasType;
                MaxLength = maxLength;
                IsUnicode = isUnicode;

            }
            public string ColumnName { get; set; }

            public Type ModelType { get; set; }

            public TypeCode DataType { get; set; }

            public uint MidasType { get; set; }

            public int MaxLength { get; set; }

            public bool IsUnicode { get; set; }
        }

        // Все пакеты создаются на платформе 1251
        private static readonly Encoding Encoding = Encoding.GetEncoding(1251);

        /// <summary>
        /// Holds row bytes only; GetDataPacket puts the header and column descriptors in front of
        /// them.
        /// </summary>
        private readonly MemoryStream _data;
        private readonly BinaryWriter _dataWriter;
        /// <summary>
        /// Scratch space reused by string fields whose maximum encoded size fits in 512 bytes, so
        /// those fields need no new array.
        /// </summary>
        private readonly byte[] _smallStringBuffer = new byte[512];

        private uint _rowCount;
        private readonly int _columnCount;
        /// <summary>
        /// In-memory copy of the current row's null flags. _rowNullFlagsOffset is where the same
        /// bytes sit in _data.
        /// </summary>
        private readonly byte[] _rowNullFlags;
        private int _rowNullFlagsOffset;

        public MidasPacketWriter(int columnCount)
        {
            _columnCount = columnCount;

            // Two bits per column, four columns per byte, rounded up: 5 columns give (5+3)/4 = 2
            // bytes.
            _rowNullFlags = new byte[(_columnCount + 3) / 4];
            _data = new MemoryStream();
            _dataWriter = new BinaryWriter(_data, Encoding);
        }

        public void NewRow()
        {
            _rowCount++;

            // A zero status byte precedes every row.
            _dataWriter.Write((byte)0);

            // The position is taken before the flags are written so PutNull can rewrite them after
            // later fields have been appended.
            _rowNullFlagsOffset = (int)_data.Position;
            Array.Clear(_rowNullFlags, 0, _rowNullFlags.Length);
            _dataWriter.Write(_rowNullFlags);
        }

        public void PutNull(int columnIndex)
        {
            int byteIndex = columnIndex / 4;
            // Column index 5 maps to byte 1 with shift (5 % 4) * 2 = 2, so mask 0x04.
            _rowNullFlags[byteIndex] |= (byte)(1 << ((columnIndex % 4) * 2));

            _dataWriter.Seek(_rowNullFlagsOffset + byteIndex, SeekOrigin.Begin);
            _dataWriter.Write(_rowNullFlags[byteIndex]);
            // Returning to the end is required, or the next PutField would overwrite row data just
            // after the flag byte.
            _dataWriter.Seek(0, SeekOrigin.End);
        }

        public void PutField(bool value)
        {
            // Booleans and bytes are stored as 2-byte values.
            _dataWriter.Write(value ? (ushort)1 : (ushort)0);
        }

        public void PutField(byte value)
        {
            _dataWriter.Write((ushort)value);
        }

        public void PutField(UInt16 value)
        {
            _dataWriter.Write(value);
        }

        public void PutField(Int16 value)
        {
            _dataWriter.Write(value);
        }

        public void PutField(int value)
        {
            _dataWriter.Write(value);
        }

        public void PutField(long value)
        {
            _dataWriter.Write(value);
        }

        public void PutField(double value)
        {
            _dataWriter.Write(value);
        }

        public void PutField(DateTime value)
        {
            // 864000000000 ticks is one day (86,400 s × 10^7), and dividing by 10,000 gives
            // milliseconds. The result counts milliseconds from one day before DateTime.MinValue,
            // so DateTime.MinValue becomes 86,400,000, stored as a double.
            var datetimeVal = (value.Ticks + 864000000000L) / 10000L;
            _dataWriter.Write((double)datetimeVal);
        }

        public void PutField(Guid value)
        {
            // Format "B" gives 38 characters with braces. The low half of 0x490001 is 1, so the
            // text gets a one-byte length prefix.
            PutField(value.ToString("B").ToUpperInvariant(), 0x490001u, 38, false);
        }

        public void PutField(string value, uint midasFieldType, int maxLength, bool isUnicode)
        {
            // A maxLength of -1 keeps the whole string; otherwise the character count is cut to
            // maxLength.
            var realMaxLength = maxLength == -1 ? value.Length : Math.Min(maxLength, value.Length);
            // The low 16 bits are used as the byte width of the length prefix, which
            // PutField(byte[], int, int) accepts only as 1, 2 or 4.
            var fieldTypeOnly = midasFieldType & 0xFFFF;

            // Caps the count at the largest value the prefix holds: 127 for width 1, 32767 for
            // width 2. Code page 1251 uses one byte per character, so this character cap is also
            // the byte cap.
            realMaxLength = LimitLengthBySize(realMaxLength, (int)fieldTypeOnly);
            // With a one-byte prefix, a Unicode field keeps at most 127 / 2 = 63 characters, which
            // is 126 bytes.
            if (isUnicode)
            {
                // UTF-16 takes two bytes per character, so only half as many characters fit.
                realMaxLength = Math.Min(realMaxLength, LimitLengthBySize(int.MaxValue, (int)fieldTypeOnly) / 2);
            }

            var enc = isUnicode ? System.Text.Encoding.Unicode : Encoding;
            var fieldBufferSize = enc.GetMaxByteCount(realMaxLength);
            var fieldBuffer = fieldBufferSize > _smallStringBuffer.Length ? new byte[fieldBufferSize] : _smallStringBuffer;
            // Only the first realMaxLength characters are encoded, and the actual byte count
            // resLen becomes the prefix.
            var resLen = enc.GetBytes(value, 0, realMaxLength, fieldBuffer, 0);
            PutField(fieldBuffer, resLen, (int)fieldTypeOnly);
        }

        public void PutField(byte[] value)
        {
            // Raw byte arrays get a 4-byte length prefix.
            PutField(value, value.Length, 4);
        }

        public void PutField(byte[] value, int length, int sizeOfLength)
        {
            if (sizeOfLength == 1)
            {
                _dataWriter.Write((byte)length);
            }
            else if (sizeOfLength == 2)
            {
                _dataWriter.Write((Int16)length);
            }
            else if (sizeOfLength == 4)
            {
                _dataWriter.Write(length);
            }
            else
            {
                throw new ArgumentOutOfRangeException("sizeOfLength");
            }

            // The payload is capped at the largest signed value the prefix width can hold.
            _dataWriter.Write(value, 0, LimitLengthBySize(length, sizeOfLength));
        }

        private static int LimitLengthBySize(int length, int sizeOfLength)
        {
            // Width 1 gives (1 << 7) - 1 = 127. For width 4, 1 << 31 is int.MinValue, and
            // subtracting one wraps to int.MaxValue in unchecked arithmetic, so no real cap
            // applies.
            return Math.Min(length, (1 << (sizeOfLength * 8 - 1)) - 1);
        }

        public byte[] GetDataPacket(Column[] columns)
        {
            byte[] metadata = GetMetadata(_rowCount, columns);
            var totalPacket = new byte[metadata.Length + _data.Length];

            Buffer.BlockCopy(metadata, 0, totalPacket, 0, metadata.Length);
            
            // The stream is left at its end after writing, so it must be rewound before it is
            // copied.
            _data.Position = 0;
            _data.Read(totalPacket, metadata.Length, (int)_data.Length);

            return totalPacket;
        }

        private static byte[] GetMetadata(uint rowCount, Column[] columns)
        {
            using (var ms = new MemoryStream())
            using (var writer = new BinaryWriter(ms, Encoding, true))
            {         
                // Space for the header is skipped first, because the header needs the data offset,
                // which is known only after the column descriptors are written.
                writer.Seek(Marshal.SizeOf<DataPacketHeader>(), SeekOrigin.Begin);

                foreach (var c in columns)
                {
                    WriteColumns(writer, c);
                }

                //empty column details
                writer.Write((ushort)0);

                // The data offset counts the header, every column descriptor and the terminating
                // zero.
                var dataOffset = ms.Position;

                writer.Seek(0, SeekOrigin.Begin);
                // Header bytes overwrite the reserved space, so WriteHeader must write exactly
                // Marshal.SizeOf bytes. Fewer would leave a gap, and more would overwrite the
                // first descriptor.
                WriteHeader(writer, new DataPacketHeader
                {
                    MagicNo = 0xBDE01996u,
                    MajorVer = 1,
                    MinorVer = 0,
                    HeaderSize = (uint)Marshal.SizeOf<DataPacketHeader>(),
                    ColumnCount = (ushort)columns.Length,
                    RowCount = rowCount,
                    Properties = DataPacketProperties.IncludeMetadata | DataPacketProperties.ContainDataOffset,
                    DataOffset = (ushort)dataOffset
                });

                return ms.ToArray();
            }
        }

        private static void WriteHeader(BinaryWriter writer, DataPacketHeader header)
        {
            writer.Write(header.MagicNo);
            writer.Write(header.MajorVer);
            writer.Write(header.MinorVer);
            writer.Write(header.HeaderSize);
            writer.Write(header.ColumnCount);
            writer.Write(header.RowCount);
            writer.Write((uint)header.Properties);
            writer.Write(header.DataOffset);
        }

        /// <summary>
        /// Each descriptor holds the name, the 32-bit type, zero attributes, an attribute count,
        /// and then the optional attributes in the order counted.
        /// </summary>
        private static void WriteColumns(BinaryWriter writer, Column c)
        {
            WriteAttributeName(writer, c.ColumnName);
            writer.Write(c.MidasType);
            writer.Write((ushort)0); //Column.Attributes

            var widthDefined = (c.MidasType & 0x400000u) != 0;
            var fieldNameDefined = c.ColumnName.Length > 31;
            // A Guid column is tagged even when its type bits don't match 0xB0000, since it needs
            // the "Guid" subtype.
            var hasSubType = (c.MidasType & 0x3F0000u) == 0xB0000u ||
                             c.ModelType == typeof(Guid);

            // The count written must equal the attributes that follow, or readers would misparse
            // every later column.
            var attrcountArray = new[] { widthDefined, fieldNameDefined, hasSubType };
            var attrCount = attrcountArray.Count(x => x);
            writer.Write((ushort)attrCount);

            if (widthDefined)
            {
                // A MaxLength of 0 is written as a width of 1.
                WriteIntAttribute(writer, "WIDTH", c.MaxLength != 0 ? c.MaxLength : 1);
            }

            if (fieldNameDefined)
            {
                // The full name is needed here because WriteAttributeName keeps only 31
                // characters.
                WriteStringAttribute(writer, "FIELDNAME", c.ColumnName + '\0');
            }

            if (hasSubType)
            {
                string subType;
                if (c.DataType == TypeCode.String)
                {
                    subType = c.IsUnicode
                        ? "WideText"
                        : "Text";
                }
                else if (c.DataType == TypeCode.Object && c.ModelType == typeof(byte[]))
                {
                    subType = "Binary";
                }
                else if (c.DataType == TypeCode.Object && c.ModelType == typeof(Guid))
                {
                    subType = "Guid";
                }
                else
                {
                    // Any other column that needs a subtype stops packet creation.
                    throw new NotSupportedException($"SUBTYPE field for values of type {c.ModelType.FullName} is not supported");
                }

                WriteStringAttribute(writer, "SUBTYPE", subType + '\0');
            }
        }

        private static void WriteIntAttribute(BinaryWriter writer, string attr, int value)
        {
            WriteAttributeName(writer, attr);
            // The low half of 0x10004 is 4, matching the 4-byte int written next.
            writer.Write(0x10004u);
            writer.Write(value);
        }

        private static void WriteStringAttribute(BinaryWriter writer, string attr, string value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
            }
            else
            {
                WriteAttributeName(writer, attr);
                // The low half of 0x490002 is 2, matching the ushort length written next.
                writer.Write(0x490002u);
                var b = Encoding.GetBytes(value);
                writer.Write((ushort)b.Length);
                writer.Write(b);
            }
        }

        private static void WriteAttributeName(BinaryWriter writer, string attributeName)
        {
            int nameLength = Math.Min(attributeName.Length, 31);
            writer.Write((byte)nameLength);

            // В имени ничего кроме английсих символов и цифр укладываться не должно
            var attrBin = Encoding.GetBytes(attributeName);
            // Writing nameLength bytes as characters relies on one byte per character in code page
            // 1251.
            writer.Write(attrBin, 0, nameLength);
        }


        public void Dispose()
        {
            // Disposing the BinaryWriter also closes _data, so GetDataPacket must be called first.
            _dataWriter.Dispose();
        }
    }
}
