/*
 * Dumps the rows of every table in an intermediate database schema into a zip archive and restores
 * them into a database. Both directions use the raw provider that SqlDatabaseRawProviderFactory
 * creates for the location. Save writes a schema.xml entry, then for each named table a binary
 * entry of row values plus a companion ".rowscount" entry. Load empties the target tables and then
 * replays those entries through WriteTable. Each value is stored as a presence byte followed by a
 * type-specific encoding. GetFieldValue decodes it using the field's DataType, so the writer in
 * Save and GetFieldValue must stay in step, type by type and in field order.
 */
using Welletec.Extensions;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace Welletec.Data
{
    public static class SqlDatabaseIntermediateArchive
    {
        public static void Save(RepositoryLocation location, string filePath, SqlDatabaseIntermediateSchema schema, IProgress<string> progress)
        {
            if (location == null)
                throw new ArgumentNullException("location");
            if (schema == null)
                throw new ArgumentNullException("schema");

            var brep = DbConnectionStringBuilder.Parse(location);
            brep.Password = "*";
            var providerStr = brep.ToString();

            var provider = SqlDatabaseRawProviderFactory.Create(location);

            using (var fs = File.Open(filePath, FileMode.Create))
            using (var zipStorage = new ZipArchive(fs, ZipArchiveMode.Create))
            {
                // Encoding.Unicode writes the schema XML as UTF-16 little-endian, and GetBytes
                // adds no byte-order mark.
                var schemaEntry = zipStorage.CreateEntry("schema.xml").Open();
                schemaEntry.Write(Encoding.Unicode.GetBytes(schema.ToXElement().ToString()));
                schemaEntry.Close();

                foreach (var tableSchema in schema.Tables)
                {
                    // Tables without a Name get neither a data entry nor a row count, and Load
                    // skips them the same way.
                    if (string.IsNullOrEmpty(tableSchema.Name))
                        continue;
                    if (progress != null)
                        progress.Report(tableSchema.Name);

                    int rowsCount = 0;

                    // Rows are streamed straight from ReadTable into the entry without being
                    // buffered in memory.
                    using (var entryStream = zipStorage.CreateEntry(tableSchema.Name).Open())
                    {
                        foreach (var itemValues in provider.ReadTable(tableSchema))
                        {
                            foreach (var value in itemValues)
                            {
                                // Both null and DBNull are stored as a single 0 byte. Anything
                                // else gets a 1 byte followed by its encoding, which is the first
                                // byte GetFieldValue reads for every value.
                                if (value != null && value != DBNull.Value)
                                {
                                    entryStream.Write((byte)1);

                                    // Each case must match its reader in GetFieldValue. A bool
                                    // becomes one byte, 1 or 0. A char is written as a string
                                    // because "char" fields are read with ReadString. A Guid is
                                    // its 16 bytes. A DateTime goes through ToBinary, so its Kind
                                    // survives FromBinary.
                                    if (value is bool booleanVal)
                                        entryStream.Write(booleanVal ? (byte)1 : (byte)0);
                                    else if (value is int intVal)
                                        entryStream.Write(intVal);
                                    else if (value is short shortVal)
                                        entryStream.Write(shortVal);
                                    else if (value is byte byteVal)
                                        entryStream.Write(byteVal);
                                    else if (value is long longVal)
                                        entryStream.Write(longVal);
                                    else if (value is double doubleVal)
                                        entryStream.Write(doubleVal);
                                    else if (value is decimal decimalVal)
                                        entryStream.Write(decimalVal);
                                    else if (value is Guid guidVal)
                                        entryStream.Write(guidVal.ToByteArray());
                                    else if (value is char charVal)
                                        entryStream.Write(charVal.ToString());
                                    else if (value is string stringVal)
                                        entryStream.Write(stringVal);
                                    else if (value is DateTime dateVal)
                                        entryStream.Write(dateVal.ToBinary());
                                    else if (value is byte[] arVal)
                                    {
                                        // Byte arrays are stored as an Int32 length followed by
                                        // the bytes: a 3-byte array becomes length 3 and then
                                        // three bytes. An empty array writes only a zero length,
                                        // which the reader turns back into an empty array.
                                        if (arVal.Length != 0)
                                        {
                                            entryStream.Write(arVal.Length);
                                            entryStream.Write(arVal);
                                        }
                                        else
                                            entryStream.Write(0);
                                    }
                                    else
                                        throw new InvalidOperationException("Тип данных не поддерживается.");
                                }
                                else
                                    entryStream.Write((byte)0);
                            }

                            // Counted per row, independent of how many columns the row had.
                            rowsCount++;
                        }
                        entryStream.Close();
                    }

                    // The count can only be written after the data entry is finished. It gets its
                    // own entry because a ZipArchive in Create mode allows only one open entry
                    // stream at a time.
                    using (var rowscountStream = zipStorage.CreateEntry(tableSchema.Name + ".rowscount").Open())
                    {
                        rowscountStream.Write(rowsCount);
                        rowscountStream.Close();
                    }
                }
            }
        }


        /// <summary>
        /// Every table in the schema is emptied first, in reverse schema order, before the archive
        /// is opened. Rows are then inserted in forward schema order. Tables named DUAL are skipped
        /// in both passes.
        /// </summary>
        public static void Load(RepositoryLocation location, string filePath, SqlDatabaseIntermediateSchema schema, IProgress<string> progress)
        {
            if (location == null)
                throw new ArgumentNullException("location");
            if (schema == null)
                throw new ArgumentNullException("schema");

            var rep = SqlDatabaseRawProviderFactory.Create(location);

            foreach (var repTableSchema in Enumerable.Reverse(schema.Tables))
            {
                if (repTableSchema.Name.Equals("DUAL", StringComparison.OrdinalIgnoreCase))
                    continue;

                if (progress != null)
                    progress.Report("Удаление данных таблицы: " + repTableSchema.Name);

                rep.ClearTable(repTableSchema);
            }

            using (var fs = File.Open(filePath, FileMode.Open, FileAccess.Read))
            using (var zipStorage = new ZipArchive(fs, ZipArchiveMode.Read))
            {
                foreach (var repTableSchema in schema.Tables)
                {
                    if (string.IsNullOrEmpty(repTableSchema.Name))
                        continue;
                    if (repTableSchema.Name == "DUAL")
                        continue;

                    if (progress != null)
                        progress.Report(repTableSchema.Name);

                    int rowsCount;

                    // The row count is read before the data entry because GetAllFieldValues needs
                    // it to know where to stop. A table missing either entry is skipped and stays
                    // empty after the clearing pass.
                    var entry = zipStorage.GetEntry(repTableSchema.Name + ".rowscount");
                    if (entry == null)
                        continue;
                    using (var stream = entry.Open())
                    {
                        rowsCount = stream.ReadInt32();
                        stream.Close();
                    }

                    entry = zipStorage.GetEntry(repTableSchema.Name);
                    if (entry == null)
                        continue;
                    using (var stream = entry.Open())
                    {
                        // WriteTable enumerates the lazy sequence while this entry stream is still
                        // open, so the stream must not be closed until WriteTable returns.
                        rep.WriteTable(repTableSchema, GetAllFieldValues(stream, rowsCount, repTableSchema));
                        stream.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Lazily decodes exactly rowsCount rows, each holding one value per field in the schema's
        /// field order. This holds only if the fields match the ones Save read the table with. For
        /// example, 2 rows of 3 fields consume 6 presence bytes plus the encodings of the non-null
        /// values.
        /// </summary>
        internal static IEnumerable<object[]> GetAllFieldValues(
            Stream stream,
            int rowsCount,
            SqlTableIntermediateSchema tableSchema)
        {
            var columns = tableSchema.Fields;

            for (int i = 0; i < rowsCount; i++)
            {
                var values = new object[columns.Count];

                for (int j = 0; j < columns.Count; j++)
                {
                    var col = columns[j];
                    values[j] = GetFieldValue(col.DataType, stream);
                }

                yield return values;
            }
        }

        internal static object GetFieldValue(string type, Stream stream)
        {
            // A 0 presence byte means the value was null or DBNull when it was saved. No further
            // bytes follow it.
            if (stream.ReadByte() == 0)
                return DBNull.Value;

            switch (type)
            {
                case "bit":
                    // "bit" and "byte" return the int produced by Stream.ReadByte, not a byte.
                    return stream.ReadByte();
                case "bool":
                    return stream.ReadByte() != 0;
                case "int32":
                    return stream.ReadInt32();
                case "int16":
                    return stream.ReadInt16();
                case "byte":
                    return stream.ReadByte();
                case "long":
                    return stream.ReadInt64();
                case "double":
                    return stream.ReadDouble();
                case "decimal":
                    return stream.ReadDecimal();
                case "guid":
                    return new Guid(stream.ReadBytes(16));
                case "asciichar":
                    return stream.ReadString();
                case "char":
                    return stream.ReadString();
                case "asciistring":
                    return stream.ReadString();
                case "string":
                    return stream.ReadString();
                case "datetime":
                    return DateTime.FromBinary(stream.ReadInt64());
                case "image":
                case "bytearray":
                    // This reads the length prefix written by Save. A zero length means no bytes
                    // follow.
                    int length = stream.ReadInt32();
                    if (length != 0)
                        return stream.ReadBytes(length);
                    else
                        return Array.Empty<byte>();
                default:
                    // A DataType that the save encoding has no matching case for stops the load at
                    // the first value of that field.
                    throw new InvalidOperationException("Тип данных не поддерживается.");
            }
        }
    }
}
