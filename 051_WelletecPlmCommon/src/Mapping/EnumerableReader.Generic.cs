using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace Welletec.Plm.Common.Mapping
{
    /// <summary>
    /// Forward-only data reader over a sequence of objects, one row per object, columns as the mapping gives.
    /// </summary>
    public class EnumerableReader<T> : DbDataReader
    {
        private readonly IEnumerator<T> _enumerator;
        private readonly TypeMapping<T> _mapping;
        private readonly ITypeMapper<T> _mapper;
        private readonly object?[] _values;
        private bool _closed;

        public EnumerableReader(IEnumerable<T> enumerable, TypeMapping<T> mapping)
        {
            _enumerator = enumerable.GetEnumerator();
            _mapping = mapping;
            _mapper = TypeMapperFactory<T>.GetMapperFor(mapping);
            _values = new object?[mapping.Columns.Count];
        }

        public override bool Read()
        {
            if (_closed || !_enumerator.MoveNext())
                return false;

            _mapper.ReadValues(_enumerator.Current, _values);
            return true;
        }

        public override DataTable GetSchemaTable()
        {
            var schema = new DataTable("SchemaTable");
            schema.Columns.Add(SchemaTableColumn.ColumnName, typeof(string));
            schema.Columns.Add(SchemaTableColumn.ColumnOrdinal, typeof(int));
            schema.Columns.Add(SchemaTableColumn.ColumnSize, typeof(int));
            schema.Columns.Add(SchemaTableColumn.DataType, typeof(Type));
            schema.Columns.Add(SchemaTableColumn.AllowDBNull, typeof(bool));
            schema.Columns.Add(SchemaTableColumn.IsLong, typeof(bool));
            for (var i = 0; i < FieldCount; i++)
            {
                var type = _mapping.Columns[i].Accessor.ReturnType;
                schema.Rows.Add(GetName(i), i, -1, GetFieldType(i), !type.IsValueType || Nullable.GetUnderlyingType(type) != null, _mapping.Columns[i].IsLong);
            }

            return schema;
        }

        public override int FieldCount => _values.Length;
        public override string GetName(int ordinal) => _mapping.Columns[ordinal].Name;
        public override int GetOrdinal(string name) => _mapping.Columns.FindIndex(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
        public override Type GetFieldType(int ordinal)
        {
            var type = _mapping.Columns[ordinal].Accessor.ReturnType;
            return Nullable.GetUnderlyingType(type) ?? type;
        }
        public override string GetDataTypeName(int ordinal) => GetFieldType(ordinal).Name;
        public override object GetValue(int ordinal) => _values[ordinal] ?? DBNull.Value;
        public override int GetValues(object[] values)
        {
            var count = Math.Min(values.Length, FieldCount);
            for (var i = 0; i < count; i++)
                values[i] = GetValue(i);
            return count;
        }
        public override bool IsDBNull(int ordinal) => _values[ordinal] == null;
        public override object this[int ordinal] => GetValue(ordinal);
        public override object this[string name] => GetValue(GetOrdinal(name));
        public override bool GetBoolean(int ordinal) => (bool)GetValue(ordinal);
        public override byte GetByte(int ordinal) => Convert.ToByte(GetValue(ordinal));
        public override char GetChar(int ordinal) => (char)GetValue(ordinal);
        public override DateTime GetDateTime(int ordinal) => (DateTime)GetValue(ordinal);
        public override decimal GetDecimal(int ordinal) => Convert.ToDecimal(GetValue(ordinal));
        public override double GetDouble(int ordinal) => Convert.ToDouble(GetValue(ordinal));
        public override float GetFloat(int ordinal) => Convert.ToSingle(GetValue(ordinal));
        public override Guid GetGuid(int ordinal) => (Guid)GetValue(ordinal);
        public override short GetInt16(int ordinal) => Convert.ToInt16(GetValue(ordinal));
        public override int GetInt32(int ordinal) => Convert.ToInt32(GetValue(ordinal));
        public override long GetInt64(int ordinal) => Convert.ToInt64(GetValue(ordinal));
        public override string GetString(int ordinal) => (string)GetValue(ordinal);

        public override long GetBytes(int ordinal, long dataOffset, byte[]? buffer, int bufferOffset, int length)
        {
            var data = (byte[])GetValue(ordinal);
            if (buffer == null)
                return data.Length;
            var count = (int)Math.Min(length, data.Length - dataOffset);
            Array.Copy(data, dataOffset, buffer, bufferOffset, count);
            return count;
        }

        public override long GetChars(int ordinal, long dataOffset, char[]? buffer, int bufferOffset, int length)
        {
            var data = GetString(ordinal);
            if (buffer == null)
                return data.Length;
            var count = (int)Math.Min(length, data.Length - dataOffset);
            data.CopyTo((int)dataOffset, buffer, bufferOffset, count);
            return count;
        }

        public override int Depth => 0;
        public override bool HasRows => true;
        public override bool IsClosed => _closed;
        public override int RecordsAffected => -1;
        public override bool NextResult() => false;
        public override IEnumerator GetEnumerator() => new DbEnumerator(this);

        public override void Close()
        {
            _closed = true;
            _enumerator.Dispose();
        }
    }
}
