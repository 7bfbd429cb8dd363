/*
 * Converts a DataTable or IDataReader into a packet byte array built by MidasPacketWriter. The
 * static Pack methods first build one column descriptor per reader field from the schema table,
 * the optional per-name options and the Unicode default. They then create a writer sized to the
 * field count. PackDataReader streams every row into that writer and tracks the longest string in
 * each column. It then widens some string lengths before asking the writer for the finished
 * packet, and disposing the packer disposes its writer.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;

namespace Welletec.Plm.DataPacket
{
    public class MidasDatasetPacker : IDisposable
    {
        /// <summary>
        /// One descriptor per reader field, indexed by ordinal; the MaxLength of string columns may
        /// be rewritten after all rows are read.
        /// </summary>
        private readonly MidasPacketWriter.Column[] _columns;
        private readonly MidasPacketWriter _writer;

        /// <summary>
        /// Private, so instances come only from Pack, which builds the columns from the same reader
        /// it then packs.
        /// </summary>
        private MidasDatasetPacker(MidasPacketWriter.Column[] columns)
        {
            _columns = columns;
            _writer = new MidasPacketWriter(columns.Length);
        }

        /// <summary>
        /// Wraps the table in a DataTableReader so both overloads share one path; the reader is
        /// disposed once packing returns.
        /// </summary>
        public static byte[] Pack(DataTable table, IReadOnlyDictionary<string, ColumnPackOptions> additionalOptions = null, bool isUnicodeStrings = false)
        {
            using var reader = new DataTableReader(table);
            return Pack(reader, additionalOptions, isUnicodeStrings);
        }

        public static byte[] Pack(IDataReader reader, IReadOnlyDictionary<string, ColumnPackOptions> options = null, bool isUnicodeStrings = false)
        {
            using var packer = new MidasDatasetPacker(GetColumns(reader, options, isUnicodeStrings));
            return packer.PackDataReader(reader);
        }

        /// <summary>
        /// Builds the descriptors in ordinal order. ColumnSize and IsLong from the schema table are
        /// keyed by ordinal. When the reader gives no schema table, both lookups stay null, so
        /// string sizes become -1 and IsLong is false unless forced.
        /// </summary>
        private static MidasPacketWriter.Column[] GetColumns(IDataReader reader, IReadOnlyDictionary<string, ColumnPackOptions> options, bool isUnicodeStrings)
        {
            var schemaTable = reader.GetSchemaTable();
            var columnSizes = schemaTable?.Rows.Cast<DataRow>().ToDictionary(
                row => Convert.ToInt32(row[SchemaTableColumn.ColumnOrdinal]),
                row => Convert.ToInt32(row[SchemaTableColumn.ColumnSize]));

            var columnIsLong = schemaTable?.Rows.Cast<DataRow>().ToDictionary(
                row => Convert.ToInt32(row[SchemaTableColumn.ColumnOrdinal]),
                row => Convert.ToBoolean(row[SchemaTableColumn.IsLong]));

            return Enumerable.Range(0, reader.FieldCount).Select(i =>
            {
                var name = reader.GetName(i);
                var columnOptions = options?.GetValueOrDefault(name);

                // An options ValueType overrides the reader's field type, for example to pack
                // byte[] data as a Guid column.
                var type = columnOptions?.ValueType ?? reader.GetFieldType(i);

                int maxLength;

                // String length comes from the schema ColumnSize, or -1 without a schema; Guid
                // gets 38 and every other type int.MaxValue.
                if (type == typeof(string))
                    maxLength = columnSizes?[i] ?? -1;
                else if (type == typeof(Guid))
                    maxLength = 38;
                else
                    maxLength = int.MaxValue;

                // Long when the option says so, otherwise when the schema marks it long or
                // maxLength exceeds 32767; a string of size 40000 is long, one of size 50 is not,
                // and non-string types always come out long here, which GetFieldType ignores.
                var isLong = columnOptions?.IsLong ?? (columnIsLong != null && columnIsLong[i] || maxLength > short.MaxValue);

                // Parses as IsUnicode ?? (false || isUnicodeStrings): an explicit option wins,
                // otherwise the global flag applies.
                var isUnicode = columnOptions?.IsUnicode ?? false || isUnicodeStrings;

                var typeCode = Type.GetTypeCode(type);

                var midasType = GetFieldType(type, isLong, isUnicode);

                return new MidasPacketWriter.Column(name, type, typeCode, midasType, maxLength, isUnicode);
            }).ToArray();
        }

        /// <summary>
        /// Maps a CLR type to the writer's numeric field code. Single, Double and Decimal share one
        /// code, as do Byte and Int16, and byte[] shares the long-string code. Any other Object
        /// type, and any type not listed, throws.
        /// </summary>
        private static uint GetFieldType(Type fieldType, bool isLong, bool isUnicode)
        {
            switch (Type.GetTypeCode(fieldType))
            {
                case TypeCode.Boolean:
                    return 196610u;
                case TypeCode.Byte:
                    return 65538u;
                case TypeCode.UInt16:
                    return 131074u;
                case TypeCode.Int16:
                    return 65538u;
                case TypeCode.Int32:
                    return 65540u;
                case TypeCode.Int64:
                    return 65544u;
                case TypeCode.Single:
                case TypeCode.Double:
                    return 262152u;
                case TypeCode.Decimal:
                    return 262152u;
                case TypeCode.DateTime:
                    return 524296u;
                case TypeCode.Object:
                    if (fieldType == typeof(byte[]))
                        return 4915204u;
                    if (fieldType == typeof(Guid))
                        return 4784129u;
                    break;
                case TypeCode.String:
                    if (isLong)
                        return 4915204u;
                    // Non-long strings choose one of two base values by isUnicode and OR in the
                    // same two further bits.
                    return (uint)((isUnicode ? 655360 : 589824) | 4194304 | 2);
            }

            throw new Exception("column type " + fieldType.Name + " not supported");
        }

        /// <summary>
        /// Adds each row through NewRow, then one Put per field, converting values to the types the
        /// writer accepts. The reader must be the one whose schema built _columns, because field
        /// indices map one-to-one onto them.
        /// </summary>
        public byte[] PackDataReader(IDataReader reader)
        {
            // Longest string seen per column: counted in characters, or in worst-case UTF-16 bytes
            // for Unicode columns.
            var maxString = new int[_columns.Length];

            while (reader.Read())
            {
                _writer.NewRow();

                for (var column = 0; column < reader.FieldCount; column++)
                {
                    // Both DBNull and a null value become a null field, so no conversion is
                    // attempted for them.
                    if (reader.IsDBNull(column) || reader.GetValue(column) == null)
                    {
                        _writer.PutNull(column);
                        continue;
                    }

                    // Dispatch uses the type code fixed in GetColumns, so an options ValueType
                    // decides the conversion rather than the reader's actual field type.
                    switch (_columns[column].DataType)
                    {
                        case TypeCode.Object:
                            if (_columns[column].ModelType == typeof(Guid))
                            {
                                // A Guid column backed by byte[] data is built from those bytes,
                                // and the Guid constructor throws unless there are exactly 16.
                                if (reader.GetFieldType(column) == typeof(byte[]))
                                    _writer.PutField(new Guid((byte[])reader.GetValue(column)));
                                else
                                    _writer.PutField((Guid)reader.GetValue(column));
                            }
                            else if (_columns[column].ModelType == typeof(byte[]))
                            {
                                _writer.PutField((byte[])reader.GetValue(column));
                            }
                            else
                            {
                                throw new NotSupportedException();
                            }

                            break;
                        case TypeCode.Byte:
                            _writer.PutField(reader.GetByte(column));
                            break;
                        case TypeCode.Boolean:
                            _writer.PutField(reader.GetBoolean(column));
                            break;
                        case TypeCode.UInt16:
                            // IDataReader has no typed UInt16 getter, so the boxed value is
                            // unboxed, and it must be exactly a ushort.
                            _writer.PutField((ushort)reader.GetValue(column));
                            break;
                        case TypeCode.Int16:
                            _writer.PutField(reader.GetInt16(column));
                            break;
                        case TypeCode.Int32:
                            _writer.PutField(reader.GetInt32(column));
                            break;
                        case TypeCode.Int64:
                            _writer.PutField(reader.GetInt64(column));
                            break;
                        case TypeCode.Single:
                            // Single is widened to double to match the shared floating-point field
                            // code.
                            _writer.PutField((double)reader.GetFloat(column));
                            break;
                        case TypeCode.Double:
                            _writer.PutField(reader.GetDouble(column));
                            break;
                        case TypeCode.Decimal:
                            // Decimal is converted to double, which can round values that have
                            // more significant digits than double holds.
                            _writer.PutField((double)reader.GetDecimal(column));
                            break;
                        case TypeCode.DateTime:
                            _writer.PutField(reader.GetDateTime(column));
                            break;
                        case TypeCode.String:
                            var s = reader.GetString(column);
                            // Example: a 10-character string counts as 10 in a single-byte column
                            // and as (10 + 1) * 2 = 22 in a Unicode column.
                            var l = _columns[column].IsUnicode ? Encoding.Unicode.GetMaxByteCount(s.Length) : s.Length;
                            if (maxString[column] < l)
                                maxString[column] = l;
                            // The writer receives the MaxLength set by GetColumns, not the value
                            // widened after the loop.
                            _writer.PutField(s, _columns[column].MidasType, _columns[column].MaxLength, _columns[column].IsUnicode);
                            break;
                        default:
                            throw new NotSupportedException();
                    }

                }
            }

            // String columns of unknown size (-1) or Unicode get max(255, longest seen): a longest
            // of 300 gives 300, a longest of 40 gives 255. Sized single-byte columns keep their
            // schema size.
            for (var i = 0; i < _columns.Length; i++)
                if (_columns[i].DataType == TypeCode.String && (_columns[i].MaxLength == -1 || _columns[i].IsUnicode))
                    _columns[i].MaxLength = Math.Max(255, maxString[i]);

            // The packet is assembled only here, after lengths are final, so the header sees the
            // widened sizes.
            return _writer.GetDataPacket(_columns);
        }

        /// <summary>
        /// Pack disposes the packer through using, so callers of the static methods never handle
        /// the writer.
        /// </summary>
        public void Dispose()
        {
            _writer.Dispose();
        }
    }
}
