/*
 * Moves rows between .NET object arrays and Oracle tables described by a
 * SqlTableIntermediateSchema. Each public operation opens its own connection from the stored
 * connection string and builds SQL from the schema's table and column names. ReadTable streams
 * rows positionally and uses FixValues to turn the reader's Oracle-typed values back into each
 * field's logical DataType. WriteTable goes the other way: GetOracleDataType and ConvertValue pick
 * the parameter type and value for each column, then an identity sequence is moved past the
 * inserted keys. Callers must pass row arrays whose element order matches the schema's field
 * order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Oracle.ManagedDataAccess.Client;

namespace Welletec.Data
{
  internal class OracleRawProvider : ISqlDatabaseRawProvider
  {
    private readonly string _ConnectionString;


    public OracleRawProvider(string connectionString)
    {
      if (string.IsNullOrWhiteSpace(connectionString))
        throw new ArgumentException("Value cannot be null or whitespace.", nameof(connectionString));

      _ConnectionString = connectionString;
    }


    /// <summary>
    /// Removes every row of the table with an unfiltered DELETE, using a dedicated connection that
    /// is closed before returning.
    /// </summary>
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


      string sqlQuery = $"DELETE FROM {schema.SqlName}";

      using (OracleConnection connection = new OracleConnection(_ConnectionString))
      {
        connection.Open();

        using (OracleCommand command = new OracleCommand(sqlQuery, connection))
        {
          command.ExecuteNonQuery();
        }
      }
    }


    /// <summary>
    /// Because this is an iterator, even the null check runs only when enumeration starts. The
    /// connection and reader stay open until the caller finishes or disposes the enumeration, so
    /// abandoning it early without disposing keeps the connection open.
    /// </summary>
    public IEnumerable<object[]> ReadTable(SqlTableIntermediateSchema schema)
    {
      if (schema == null)
      {
        throw new ArgumentNullException(nameof(schema));
      }


      // A schema with no table name yields an empty sequence instead of throwing, unlike
      // ClearTable and WriteTable.
      if (string.IsNullOrEmpty(schema.SqlName))
      {
        yield break;
      }


      using (OracleConnection connection = new OracleConnection(_ConnectionString))
      {
        List<SqlTableFieldIntermediateSchema> fields = schema.Fields.ToList();
        // With no fields declared, all columns are selected. FixValues then converts only the
        // columns that have an entry in fields, so only the first column is converted.
        if (!fields.Any()) fields.Add(new SqlTableFieldIntermediateSchema() { SqlName = "*" });


        string queryString;

        // Recursion fields are looked up by logical Name but emitted by SqlName. CONNECT BY PRIOR
        // base = link makes each child's link column equal its parent's base column, and START
        // WITH selects the root rows through the recursion's own comparator for the link field's
        // type.
        if (schema.Recursion != null)
        {
          SqlTableFieldIntermediateSchema baseField = fields.FirstOrDefault(item => item.Name == schema.Recursion.BaseFieldName);
          SqlTableFieldIntermediateSchema linkField = fields.FirstOrDefault(item => item.Name == schema.Recursion.LinkFieldName);

          if (baseField == null || linkField == null)
          {
            throw new InvalidOperationException($"Не удалось определить поля, содержащие данные о рекурсии в таблице.");
          }


          queryString = $@"SELECT {string.Join(", ", fields.Select(item => item.SqlName))} FROM {schema.SqlName}
                     START WITH {linkField.SqlName} {schema.Recursion.GetWhereComparator(linkField.DataType)}
                     CONNECT BY PRIOR {baseField.SqlName} = {linkField.SqlName}";
        }
        else
        {
          queryString = "SELECT " + string.Join(", ", fields.Select(item => item.SqlName)) + " FROM " + schema.SqlName;
        }


        connection.Open();

        using (OracleCommand command = new OracleCommand(queryString, connection))
        using (OracleDataReader reader = command.ExecuteReader())
        {
          // Every row gets a fresh array because the array is handed to the caller and must not be
          // overwritten by the next Read.
          int columnsCount = reader.FieldCount;
          while (reader.Read())
          {
            var values = new object[columnsCount];
            reader.GetValues(values);
            FixValues(values, fields);
            yield return values;
          }
        }
      }
    }


    /// <summary>
    /// Inserts one row per element of data, binding row[i] to the i-th field of schema.Fields, so
    /// every row needs at least as many elements as there are fields. All inserts share one
    /// connection.
    /// </summary>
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


      // Holds the last IsIdentity field. It is only set while rows are processed, so with empty
      // data no sequence adjustment happens.
      SqlTableFieldIntermediateSchema identity = null;

      using (OracleConnection connection = new OracleConnection(_ConnectionString))
      {
        connection.Open();

        foreach (var row in data)
        {
          using (OracleCommand command = new OracleCommand())
          {
            StringBuilder fieldsText = new StringBuilder();
            StringBuilder valuesText = new StringBuilder();

            int fieldIndex = 0;

            foreach (var field in schema.Fields)
            {
              fieldsText.Append(field.SqlName + ",");
              // Parameter placeholders use the logical Name, so two fields with the same Name
              // would collide, even when their SqlNames differ.
              valuesText.Append(":" + field.Name + ",");

              if (field.IsIdentity)
              {
                identity = field;
              }

              var type = GetOracleDataType(field);

              var value = ConvertValue(field, row[fieldIndex]);

              // A Length of 0 means no size is passed to the parameter, and the provider infers it
              // from the value.
              if (field.Length == 0)
              {
                command.Parameters.Add(":" + field.Name, type).Value = value;
              }
              else
              {
                command.Parameters.Add(":" + field.Name, type, field.Length).Value = value;
              }

              fieldIndex++;
            }

            command.CommandText = $"INSERT INTO {schema.SqlName}({fieldsText.ToString().TrimEnd(',')}) VALUES({valuesText.ToString().TrimEnd(',')})";

            command.Connection = connection;

            command.ExecuteNonQuery();
          }
        }

        if (identity != null)
        {
          // Default sequence name is built from the logical table and field names, for example
          // Name "Nodes" and identity "Id" give "Nodes_Id_SEQ". IdentitySequence overrides it when
          // set.
          string sequenceName = schema.Name + "_" + identity.Name + "_SEQ";
          if (!string.IsNullOrEmpty(identity.IdentitySequence))
          {
            sequenceName = identity.IdentitySequence;
          }

          // The block advances the sequence by the table's current maximum key through a temporary
          // INCREMENT BY, then takes one NEXTVAL and resets the increment to 1. For example, a
          // sequence whose last value is 1 and a max key of 120 returns 121, and the next insert
          // gets 122.
          StringBuilder sequenceQueryText = new StringBuilder();
          sequenceQueryText.AppendLine("BEGIN");
          sequenceQueryText.AppendLine("DECLARE");
          sequenceQueryText.AppendLine("  MAXVAL   NUMBER := 0;");
          sequenceQueryText.AppendLine("  CURRVAL  NUMBER := 0;");
          sequenceQueryText.AppendLine("BEGIN");
          sequenceQueryText.AppendLine($"SELECT MAX({identity.SqlName}) INTO MAXVAL FROM {schema.SqlName};");
          sequenceQueryText.AppendLine($"EXECUTE IMMEDIATE 'ALTER SEQUENCE {sequenceName} INCREMENT BY ' || MAXVAL;");
          sequenceQueryText.AppendLine($"SELECT {sequenceName}.NEXTVAL INTO CURRVAL FROM DUAL;");
          sequenceQueryText.AppendLine($"EXECUTE IMMEDIATE 'ALTER SEQUENCE {sequenceName} INCREMENT BY 1';");
          sequenceQueryText.AppendLine("END;");
          sequenceQueryText.AppendLine("END;");
          using (OracleCommand command = new OracleCommand(sequenceQueryText.ToString(), connection))
          {
            command.ExecuteNonQuery();
          }
        }
      }
    }


    /// <summary>
    /// Returns the value to bind for one column. Nullable DBNull passes through unchanged, and
    /// empty text for a non-nullable character column becomes a single space.
    /// </summary>
    private object ConvertValue(SqlTableFieldIntermediateSchema field, object value)
    {
      OracleDbType oracleDataType = GetOracleDataType(field);

      if (field.IsNullable && value == DBNull.Value)
      {
        return value;
      }

      // DBNull's ToString is empty, so a DBNull for a non-nullable character field is also
      // replaced by " ".
      if (!field.IsNullable && (
        oracleDataType == OracleDbType.Char ||
        oracleDataType == OracleDbType.NChar ||
        oracleDataType == OracleDbType.NVarchar2 ||
        oracleDataType == OracleDbType.Varchar2) && string.IsNullOrEmpty(value.ToString()))
      {
        return " ";
      }


      // Guid input may arrive as Guid, string or byte[]. The target column type then decides the
      // form: text in field.GuidFormat for character or LOB-text types, 16 raw bytes for Blob or
      // Raw, and an exception otherwise.
      if (field.DataType == "guid")
      {
        Guid guid;

        if (value is Guid)
        {
          guid = (Guid)value;
        }
        else if (value is string)
        {
          guid = new Guid((string)value);
        }
        else if (value is byte[])
        {
          guid = new Guid((byte[])value);
        }
        else
        {
          throw new InvalidOperationException("Не удалось преобразовать значение поля в Guid");
        }


        if (oracleDataType == OracleDbType.Char || oracleDataType == OracleDbType.Clob || oracleDataType == OracleDbType.NClob || oracleDataType == OracleDbType.NChar || oracleDataType == OracleDbType.NVarchar2 || oracleDataType == OracleDbType.Varchar2)
        {
          return guid.ToString(field.GuidFormat);
        }

        if (oracleDataType == OracleDbType.Blob || oracleDataType == OracleDbType.Raw)
        {
          return guid.ToByteArray();
        }

        throw new InvalidOperationException($"Не удалось преобразовать Guid в {field.SqlDataType.ToString()}");
      }



      return value;
    }

    /// <summary>
    /// Maps the logical DataType to an OracleDbType. An unknown DataType throws even when
    /// SqlDataType is set, because the switch runs first.
    /// </summary>
    private static OracleDbType GetOracleDataType(SqlTableFieldIntermediateSchema fieldSchema)
    {

      OracleDbType type;

      switch (fieldSchema.DataType)
      {
        case "bit":
        case "bool":
          type = OracleDbType.Byte;
          break;
        case "int32":
          type = OracleDbType.Int32;
          break;
        case "int16":
          type = OracleDbType.Int16;
          break;
        case "byte":
          type = OracleDbType.Byte;
          break;
        case "long":
          type = OracleDbType.Int64;
          break;
        case "double":
          type = OracleDbType.Double;
          break;
        case "decimal":
          type = OracleDbType.Decimal;
          break;
        case "guid":
          type = OracleDbType.Raw;
          break;
        case "asciichar":
          type = OracleDbType.Char;
          break;
        case "char":
          type = OracleDbType.NChar;
          break;
        case "asciistring":
          type = OracleDbType.Varchar2;
          break;
        case "string":
          type = OracleDbType.NVarchar2;
          break;
        case "image":
          type = OracleDbType.Blob;
          break;
        case "bytearray":
          type = OracleDbType.Blob;
          break;
        case "datetime":
          type = OracleDbType.TimeStamp;
          break;
        default:
          throw new InvalidOperationException("Тип данных не поддерживается.");
      }


      // SqlDataType overrides the mapping when it parses case-insensitively as an OracleDbType
      // name, for example "guid" with "varchar2" becomes Varchar2, so ConvertValue writes the Guid
      // as text. A value that does not parse is ignored.
      if (!string.IsNullOrEmpty(fieldSchema.SqlDataType))
      {
        if (Enum.TryParse(fieldSchema.SqlDataType, true, out OracleDbType sqlType))
        {
          type = sqlType;
        }
      }

      return type;
    }


    /// <summary>
    /// Converts reader values in place, by position, up to the shorter of values and fields, so
    /// extra columns are left as read.
    /// </summary>
    internal static void FixValues(object[] values, List<SqlTableFieldIntermediateSchema> fields)
    {
      for (int i = 0; i < values.Length && i < fields.Count; i++)
      {
        // A decimal value for a non-decimal field becomes Int32 for int32, Byte for byte or bool,
        // and Double for any other type, including long and int16. A decimal for a decimal field
        // falls through and stays unchanged. Out-of-range values make the Convert calls throw
        // OverflowException.
        if (values[i] is decimal decimalValue)
        {
          if (fields[i].DataType != "decimal")
          {
            if (fields[i].DataType == "int32")
            {
              values[i] = Convert.ToInt32(decimalValue);
            }
            else if (fields[i].DataType == "byte" || fields[i].DataType == "bool")
            {
              values[i] = Convert.ToByte(decimalValue);
            }
            else
            {
              values[i] = Convert.ToDouble(decimalValue);
            }
            continue;
          }
        }

        if (values[i] is long)
        {
          long value = (long)values[i];
          if (fields[i].DataType == "int32")
          {
            values[i] = Convert.ToInt32(value);
            continue;
          }
        }
        if (values[i] is int)
        {
          int value = (int)values[i];
          if (fields[i].DataType == "int16")
          {
            values[i] = Convert.ToInt16(value);
          }
          else if (fields[i].DataType == "byte")
          {
            values[i] = Convert.ToByte(value);
          }
        }
        else if (values[i] is string stringOfGuid && fields[i].DataType == "guid")
        {
          if (Guid.TryParse(stringOfGuid, out var guid))
          {
            values[i] = guid;
          }
        }
        else if (values[i] is short)
        {
          short value = (short)values[i];
          if (fields[i].DataType == "byte" || fields[i].DataType == "bool")
          {
            values[i] = Convert.ToByte(value);
            continue;
          }
        }
        else if (fields[i].DataType == "string" && !fields[i].IsNullable && values[i] is DBNull)
        {
          values[i] = string.Empty;
        }
      }
    }

  }
}
