/*
 * Reads, empties and refills PostgreSQL tables as described by an intermediate table schema,
 * opening a new Npgsql connection for each call. ReadTable builds a plain or recursive SELECT from
 * the fields' SqlNames and streams each row as an object array. CastValues then narrows values
 * read back for "byte" fields. WriteTable sends one parameterised INSERT per array, binding array
 * elements to schema fields by position. If a field is marked as identity, it then restarts that
 * field's sequence past the table's current maximum. In both directions element i of a row array
 * belongs to the schema's i-th field.
 */
using Npgsql;
using NpgsqlTypes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace Welletec.Data
{
    public class PostgreSqlRawProvider : ISqlDatabaseRawProvider
    {
        /// <summary>
        /// Checked to be non-blank by the constructor, then used to open a fresh connection in
        /// every table operation.
        /// </summary>
        private readonly string _ConnectionString;

        public PostgreSqlRawProvider (string connectionString)
        {
            if (string.IsNullOrWhiteSpace(connectionString))
                throw new ArgumentException("Value cannot be null or whitespace.", nameof(connectionString));
            _ConnectionString = connectionString;
        }


        /// <summary>
        /// Maps the schema's portable DataType name to an Npgsql parameter type. "byte" goes out as
        /// Smallint, which is why ReadTable needs CastValues on the way back. An unknown DataType
        /// throws before SqlDataType is looked at, even if SqlDataType would parse.
        /// </summary>
        private NpgsqlDbType GetPostgresDataType (SqlTableFieldIntermediateSchema fieldSchema)
        {
            var ret = fieldSchema.DataType switch
            {
                "bit" => NpgsqlDbType.Bit,
                "bool" => NpgsqlDbType.Boolean,
                "int32" => NpgsqlDbType.Integer,
                "int16" => NpgsqlDbType.Smallint,
                "byte" => NpgsqlDbType.Smallint,
                "long" => NpgsqlDbType.Bigint,
                "double" => NpgsqlDbType.Double,
                "decimal" => NpgsqlDbType.Numeric,
                "guid" => NpgsqlDbType.Uuid,
                "asciichar" => NpgsqlDbType.Char,
                "char" => NpgsqlDbType.Char,
                "asciistring" => NpgsqlDbType.Varchar,
                "string" => NpgsqlDbType.Varchar,
                "image" => NpgsqlDbType.Bytea,
                "bytearray" => NpgsqlDbType.Bytea,
                "datetime" => NpgsqlDbType.Timestamp,
                _ => throw new InvalidOperationException("Тип данных не поддерживается."),
            };

            // SqlDataType overrides the mapping when it matches an NpgsqlDbType member name,
            // ignoring case. For example, DataType "string" with SqlDataType "text" gives Text
            // instead of Varchar.
            if (!string.IsNullOrEmpty(fieldSchema.SqlDataType) && Enum.TryParse<NpgsqlDbType>(fieldSchema.SqlDataType, ignoreCase: true, out NpgsqlDbType sqlType))
                ret = sqlType;
            return ret;
        }


        /// <summary>
        /// Removes every row with an unfiltered DELETE. Unlike ReadTable, an empty SqlName throws
        /// here instead of being treated as "no table".
        /// </summary>
        public void ClearTable (SqlTableIntermediateSchema schema)
        {
            if (schema == null)
                throw new ArgumentNullException("schema");
            if (string.IsNullOrEmpty(schema.SqlName))
                throw new ArgumentException("Наименование таблицы не задано.");

            using (var connection = new NpgsqlConnection(_ConnectionString))
            {
                connection.Open();

                using (var command = new NpgsqlCommand("DELETE FROM " + schema.SqlName, connection))
                    command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// This is an iterator, so the null check, the connection and the query all run only when
        /// enumeration starts, not at the call. An empty SqlName yields no rows instead of
        /// throwing.
        /// </summary>
        public IEnumerable<object[]> ReadTable (SqlTableIntermediateSchema schema)
        {
            if (schema == null)
                throw new ArgumentNullException("schema");
            if (string.IsNullOrEmpty(schema.SqlName))
                yield break;

            using (var connection = new NpgsqlConnection(_ConnectionString))
            {
                // Copies the schema's fields into a list. When it is empty, a placeholder whose
                // SqlName is "*" makes the query select every column. That placeholder has no
                // DataType, so CastValues never narrows anything for it.
                var fields = schema.Fields.ToList();
                if (!fields.Any())
                    fields.Add(new SqlTableFieldIntermediateSchema() { SqlName = "*" });

                string query;
                // Fields are matched to the recursion settings by Name, not SqlName. The anchor
                // branch selects rows whose link field satisfies the comparator from
                // GetWhereComparator. The recursive branch adds rows whose link field equals the
                // parent field of a row already in the tree. Its columns are prefixed with the
                // table name so they don't clash with the tree's columns of the same name.
                if (schema.Recursion != null)
                {
                    var parentField = fields.FirstOrDefault(item => item.Name == schema.Recursion.BaseFieldName);
                    var linkField = fields.FirstOrDefault(item => item.Name == schema.Recursion.LinkFieldName);

                    if (parentField == null || linkField == null)
                        throw new InvalidOperationException("Не удалось определить поля, содержащие данные о рекурсии в таблице.");

                    query = $@"WITH RECURSIVE tree AS (
                      SELECT {string.Join(", ", fields.Select(item => item.SqlName))} FROM {schema.SqlName}
                      WHERE {linkField.SqlName} {schema.Recursion.GetWhereComparator(linkField.DataType)}
                      UNION ALL
                      SELECT {string.Join(", ", fields.Select(item => $"{schema.SqlName}." + item.SqlName))} FROM {schema.SqlName}
                      JOIN tree ON {schema.SqlName}.{linkField.SqlName} = tree.{parentField.SqlName})
                    SELECT * FROM tree";
                }
                else
                {
                    query = "SELECT " + string.Join(", ", fields.Select(item => item.SqlName)) + " FROM " + schema.SqlName;
                }

                // The connection is opened only after the query is built, so a recursion setup
                // whose fields can't be found throws without connecting.
                connection.Open();

                using (var command = new NpgsqlCommand(query, connection))
                using (var reader = command.ExecuteReader(CommandBehavior.Default))
                {
                    // The column count comes from the result set, not the field list. With the "*"
                    // placeholder it can exceed the number of fields.
                    var columnsCount = reader.FieldCount;
                    while (reader.Read())
                    {
                        // A new array is made for every row because the caller may keep each
                        // yielded array after the next Read.
                        var values = new object[columnsCount];
                        reader.GetValues(values);

                        CastValues(values, fields);

                        yield return values;
                    }
                }
            }
        }

        /// <summary>
        /// Inserts every row over one connection. OVERRIDING SYSTEM VALUE lets the stored values be
        /// written into identity columns declared GENERATED ALWAYS. Each row array must hold at
        /// least as many elements as the schema has fields.
        /// </summary>
        public void WriteTable (SqlTableIntermediateSchema schema, IEnumerable<object[]> data)
        {
            if (schema == null)
                throw new ArgumentNullException("schema");
            if (data == null)
                throw new ArgumentNullException("data");
            if (string.IsNullOrEmpty(schema.SqlName))
                throw new ArgumentException("Наименование таблицы не задано.");

            // This is set inside the row loop, so an empty data sequence leaves it null and skips
            // the sequence reset. When several fields are marked as identity, the last one wins.
            SqlTableFieldIntermediateSchema idField = null;

            using (var connection = new NpgsqlConnection(_ConnectionString))
            {
                connection.Open();

                foreach (var values in data)
                {
                    using (var command = new NpgsqlCommand())
                    {
                        var columnNames = new StringBuilder();
                        var parameterNames = new StringBuilder();

                        // i walks the row array in step with schema.Fields, so values are bound by
                        // position only.
                        int i = 0;
                        foreach (var item in schema.Fields)
                        {
                            columnNames.Append(item.SqlName + ",");
                            parameterNames.Append(":" + item.Name + ",");

                            if (item.IsIdentity)
                                idField = item;

                            var type = GetPostgresDataType(item);
                            if (item.Length != 0)
                                command.Parameters.Add("@" + item.Name, type).Value = values[i];
                            else
                                command.Parameters.Add("@" + item.Name, type, item.Length).Value = values[i];
                            i++;
                        }

                        // TrimEnd drops the trailing comma left by the builders. For fields Id and
                        // Title this gives "INSERT INTO t(id,title) OVERRIDING SYSTEM VALUE
                        // VALUES(:Id,:Title)" when their SqlNames are id and title.
                        command.CommandText = $"INSERT INTO {schema.SqlName}({columnNames.ToString().TrimEnd(',')}) OVERRIDING SYSTEM VALUE VALUES({parameterNames.ToString().TrimEnd(',')})";
                        command.Connection = connection;
                        command.ExecuteNonQuery();
                    }
                }

                // The default sequence name is built from schema.Name and the field's Name, not
                // their SqlNames. Table "Doc" with field "Id" gives "Doc_Id_SEQ". A non-empty
                // IdentitySequence replaces it.
                if (idField != null)
                {
                    var sequenceName = schema.Name + "_" + idField.Name + "_SEQ";
                    if (!string.IsNullOrEmpty(idField.IdentitySequence))
                        sequenceName = idField.IdentitySequence;

                    var sqlUpdateId = new StringBuilder();
                    sqlUpdateId.AppendLine("DO $$");
                    sqlUpdateId.AppendLine("DECLARE MAXID BIGINT;");
                    sqlUpdateId.AppendLine("BEGIN");
                    sqlUpdateId.AppendLine($"SELECT MAX({idField.SqlName}) INTO MAXID FROM {schema.SqlName};");
                    // MAX is NULL on an empty table, and then the sequence is left as it was.
                    sqlUpdateId.AppendLine("IF NOT MAXID IS NULL THEN");
                    // The restart value is put into a dynamic EXECUTE because ALTER SEQUENCE
                    // RESTART WITH accepts only a literal, not a PL/pgSQL variable. A MAXID of 41
                    // produces "RESTART WITH 42".
                    sqlUpdateId.AppendLine($"EXECUTE 'ALTER SEQUENCE {sequenceName} RESTART WITH ' || MAXID + 1 || ';';");
                    sqlUpdateId.AppendLine("END IF;");
                    sqlUpdateId.AppendLine("END$$;");

                    using (var command = new NpgsqlCommand(sqlUpdateId.ToString(), connection))
                        command.ExecuteNonQuery();
                }
            }
        }


        /// <summary>
        /// Turns shorts read from Smallint columns back into bytes wherever the matching field's
        /// DataType is "byte". Other values are left alone. Convert.ToByte throws OverflowException
        /// for values outside 0..255. The loop stops at the shorter of the value array and the
        /// field list.
        /// </summary>
        internal static void CastValues (object[] values, List<SqlTableFieldIntermediateSchema> fields)
        {
            for (int i = 0; i < values.Length && i < fields.Count; i++)
            {
                if (values[i] is short number)
                    if (fields[i].DataType == "byte")
                        values[i] = Convert.ToByte(number);
            }
        }
    }
}
