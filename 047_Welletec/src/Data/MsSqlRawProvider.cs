/*
 * Reads, writes and clears SQL Server tables described by a SqlTableIntermediateSchema, with each
 * call opening its own connection from the stored connection string. ReadTable builds a plain
 * SELECT, or a recursive CTE when schema.Recursion is set, and yields rows lazily as object
 * arrays, so its connection stays open until enumeration finishes or the enumerator is disposed.
 * WriteTable sends one parameterized INSERT per row, matching row values to schema fields by
 * position, and brackets the inserts with IDENTITY_INSERT ON and OFF when any field is an
 * identity. GetSqlDataType supplies the parameter types for those inserts.
 */
using System.Data;
using System.Text;
using Microsoft.Data.SqlClient;

namespace Welletec.Data;

/// <summary>
/// Предоставляет методы доступа к данным в SQL-таблицах CAPDM-репозитория.
/// </summary>
internal class MsSqlRawProvider : ISqlDatabaseRawProvider
{
    /// <summary>
    /// Checked to be non-blank once in the constructor, then reused for every new SqlConnection.
    /// </summary>
    readonly string _ConnectionString;

    /// <summary>
    /// Создает экземпляр объекта <see cref="MsSqlRawProvider"/>.
    /// </summary>
    /// <param name="connectionString">Строка подключения к SQL-серверу.</param>
    public MsSqlRawProvider(string connectionString)
    {
        if (string.IsNullOrWhiteSpace(connectionString))
        {
            throw new ArgumentException("Value cannot be null or whitespace.", nameof(connectionString));
        }

        _ConnectionString = connectionString;
    }

    /// <summary>
    /// Удаляет данные из таблицы с наименованием <paramref name="schema"/>. Наименование таблицы должно быть задано.
    /// </summary>
    /// <param name="schema">Схема таблицы с наименованием удаляемых данных.</param>
    public void ClearTable(SqlTableIntermediateSchema schema)
    {
        if (schema == null)
        {
            throw new ArgumentNullException(nameof(schema));
        }
        if (string.IsNullOrEmpty(schema.SqlName))
        {
            throw new ArgumentException("Наименование таблицы не задано.");
        }

        using SqlConnection connection = new(_ConnectionString);
        connection.Open();

        using SqlCommand command = new($"DELETE FROM {schema.SqlName}", connection);
        command.ExecuteNonQuery();
    }

    /// <summary>
    /// Осуществляет чтение содержимого SQL-таблицы по заданной схеме.
    /// </summary>
    /// <param name="schema">Схема записей, содержащихся в таблице.</param>
    /// <returns>Коллекция записей, каждая из которых соответствует схеме <paramref name="schema"/>.</returns>
    public IEnumerable<object?[]> ReadTable(SqlTableIntermediateSchema schema)
    {
        // ReadTable is an iterator, so this check and the empty-name exit below run only when
        // enumeration starts, not when the method is called.
        if (schema == null)
        {
            throw new ArgumentNullException(nameof(schema));
        }
        if (string.IsNullOrEmpty(schema.SqlName))
        {
            yield break;
        }

        using (SqlConnection connection = new(_ConnectionString))
        {
            // The field list is copied so that adding the "*" placeholder below never changes
            // schema.Fields.
            List<SqlTableFieldIntermediateSchema> fieldsToRead = [.. schema.Fields];
            if (!fieldsToRead.Any())
            {
                // With no fields, the query becomes SELECT *, and row width then comes from
                // reader.FieldCount instead of the schema.
                fieldsToRead.Add(new SqlTableFieldIntermediateSchema
                {
                    SqlName = "*"
                });
            }

            string query;
            if (schema.Recursion != null)
            {
                // Recursion fields are matched by Name, while the generated SQL uses their
                // SqlName.
                SqlTableFieldIntermediateSchema? baseField = fieldsToRead.FirstOrDefault((SqlTableFieldIntermediateSchema item) => item.Name == schema.Recursion.BaseFieldName);
                SqlTableFieldIntermediateSchema? linkField = fieldsToRead.FirstOrDefault((SqlTableFieldIntermediateSchema item) => item.Name == schema.Recursion.LinkFieldName);
                if (baseField == null || linkField == null)
                {
                    throw new InvalidOperationException("Не удалось определить поля, содержащие данные о рекурсии в таблице.");
                }

                // The anchor member selects rows whose link field matches the comparator supplied
                // by Recursion. The recursive member joins table rows whose link field equals a
                // found row's base field. Columns are qualified with the table name there because
                // tree exposes columns with the same names.
                query = $@"WITH tree AS (
                      SELECT {string.Join(", ", fieldsToRead.Select((SqlTableFieldIntermediateSchema item) => item.SqlName))} FROM {schema.SqlName}
                      WHERE {linkField.SqlName} {schema.Recursion.GetWhereComparator(linkField.DataType)}
                      UNION ALL
                      SELECT {string.Join(", ", fieldsToRead.Select((SqlTableFieldIntermediateSchema item) => schema.SqlName + "." + item.SqlName))} FROM {schema.SqlName}
                      JOIN tree ON {schema.SqlName}.{linkField.SqlName} = tree.{baseField.SqlName})
                    SELECT * FROM tree";
            }
            else
            {
                query = "SELECT " + string.Join(", ", fieldsToRead.Select((SqlTableFieldIntermediateSchema item) => item.SqlName)) + " FROM " + schema.SqlName;
            }

            connection.Open();
            using SqlCommand command = new(query, connection);
            using SqlDataReader reader = command.ExecuteReader();
            var columnsCount = reader.FieldCount;
            while (reader.Read())
            {
                // A fresh array is allocated for each row because the yielded arrays are kept by
                // the caller. GetValues writes DBNull.Value, not null, for NULL columns.
                object?[] rowValues = new object[columnsCount];
                reader.GetValues(rowValues);
                yield return rowValues;
            }
        }
    }

    /// <summary>
    /// Осуществляет запись данных в SQL-таблицу. Значения данных должны соответствовать схеме таблицы.
    /// </summary>
    /// <param name="schema">Схема записей таблицы, в которую осуществляется запись данных.</param>
    /// <param name="data">Коллекция записей, каждая из которых соответствует схеме <paramref name="schema"/>.</param>
    public void WriteTable(SqlTableIntermediateSchema schema, IEnumerable<object[]> data)
    {
        if (schema == null)
        {
            throw new ArgumentNullException(nameof(schema));
        }
        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }
        if (string.IsNullOrEmpty(schema.SqlName))
        {
            throw new ArgumentException("Наименование таблицы не задано.");
        }

        using SqlConnection connection = new(_ConnectionString);
        connection.Open();

        bool hasIdentityField = false;
        // Any identity field means explicit values are inserted into it, which SQL Server rejects
        // unless IDENTITY_INSERT is ON for this table.
        if (schema.Fields.Any((SqlTableFieldIntermediateSchema item) => item.IsIdentity))
        {
            hasIdentityField = true;
            using SqlCommand onCommand = new("SET IDENTITY_INSERT " + schema.SqlName + " ON", connection);
            onCommand.ExecuteNonQuery();
        }

        // row[count] is read by field position, so each row needs at least as many elements as
        // schema.Fields; a shorter row throws IndexOutOfRangeException.
        foreach (object[] row in data)
        {
            using SqlCommand command = new();
            StringBuilder columns = new();
            StringBuilder parameters = new();
            var count = 0;
            foreach (SqlTableFieldIntermediateSchema field in schema.Fields)
            {
                columns.Append(field.SqlName + ",");
                parameters.Append("@p" + count + ",");
                var sqlType = GetSqlDataType(field.DataType);
                // A positive Length sets the parameter size; for example, a "string" field of
                // length 50 becomes NVarChar(50). Otherwise the provider's default size is used.
                if (field.Length > 0)
                {
                    command.Parameters.Add("@p" + count, sqlType, field.Length).Value = row[count];
                }
                else
                {
                    command.Parameters.Add("@p" + count, sqlType).Value = row[count];
                }
                count++;
            }
            // For fields Id and Name on table T, this gives "INSERT INTO T(Id,Name)
            // VALUES(@p0,@p1)", with the trailing commas trimmed.
            command.CommandText = $"INSERT INTO {schema.SqlName}({columns.ToString().TrimEnd(',')}) VALUES({parameters.ToString().TrimEnd(',')})";
            command.Connection = connection;
            command.ExecuteNonQuery();
        }

        if (hasIdentityField)
        {
            using SqlCommand command = new("SET IDENTITY_INSERT " + schema.SqlName + " OFF", connection);
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Возвращает тип параметра SqlDbType в соответствии со строковым наименованием типа, используемого в CAPDM.
    /// </summary>
    private SqlDbType GetSqlDataType(string type)
    {
        // Matching is exact and case-sensitive. "bit" and "bool" both map to Bit, the ascii names
        // map to the non-Unicode Char and VarChar types, and any other name throws, which aborts
        // WriteTable partway through.
        return type switch
        {
            "bit" => SqlDbType.Bit,
            "bool" => SqlDbType.Bit,
            "int32" => SqlDbType.Int,
            "int16" => SqlDbType.SmallInt,
            "byte" => SqlDbType.TinyInt,
            "long" => SqlDbType.BigInt,
            "double" => SqlDbType.Float,
            "decimal" => SqlDbType.Decimal,
            "guid" => SqlDbType.UniqueIdentifier,
            "asciichar" => SqlDbType.Char,
            "char" => SqlDbType.NChar,
            "asciistring" => SqlDbType.VarChar,
            "string" => SqlDbType.NVarChar,
            "image" => SqlDbType.Image,
            "bytearray" => SqlDbType.Binary,
            "datetime" => SqlDbType.DateTime,
            _ => throw new InvalidOperationException("Тип данных не поддерживается."),
        };
    }
}
