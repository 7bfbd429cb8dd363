using System.Data;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Sql
{
    /// <summary>
    /// Presents given rows as a data reader for a table's bulk copy; each row holds one value per
    /// column, in column order, null meaning DBNull.
    /// </summary>
    internal sealed class InsertBulkCopyReader : IBulkCopyReader
    {
        private readonly IReadOnlyList<ColumnInfo> _columns;
        private readonly IList<IReadOnlyList<object>> _rows;
        private int _position = -1;

        public InsertBulkCopyReader(IReadOnlyList<ColumnInfo> columns, IList<IReadOnlyList<object>> rows)
        {
            _columns = columns;
            _rows = rows;
        }

        public int Count => _rows.Count;
        public int FieldCount => _columns.Count;
        public object this[int i] => GetValue(i);
        public object this[string name] => GetValue(GetOrdinal(name));
        public int Depth => 0;
        public bool IsClosed { get; private set; }
        public int RecordsAffected => -1;

        public bool Read() => ++_position < _rows.Count;
        public bool NextResult() => false;
        public void Close() => IsClosed = true;
        public void Dispose() => Close();

        public object GetValue(int i) => _rows[_position][i] ?? DBNull.Value;

        public int GetValues(object[] values)
        {
            var count = Math.Min(values.Length, FieldCount);
            for (var i = 0; i < count; i++)
            {
                values[i] = GetValue(i);
            }
            return count;
        }

        public string GetName(int i) => _columns[i].Name;

        public int GetOrdinal(string name)
        {
            for (var i = 0; i < _columns.Count; i++)
            {
                if (string.Equals(_columns[i].Name, name, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }

        public Type GetFieldType(int i) => _rows.Count > 0 && _position >= 0 && _rows[_position][i] != null ? _rows[_position][i].GetType() : typeof(object);
        public string GetDataTypeName(int i) => _columns[i].Type.ToString();
        public bool IsDBNull(int i) => GetValue(i) is DBNull;
        public bool GetBoolean(int i) => Convert.ToBoolean(GetValue(i));
        public byte GetByte(int i) => Convert.ToByte(GetValue(i));
        public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferOffset, int length) => throw new NotSupportedException();
        public char GetChar(int i) => Convert.ToChar(GetValue(i));
        public long GetChars(int i, long fieldOffset, char[] buffer, int bufferOffset, int length) => throw new NotSupportedException();
        public IDataReader GetData(int i) => throw new NotSupportedException();
        public DateTime GetDateTime(int i) => Convert.ToDateTime(GetValue(i));
        public decimal GetDecimal(int i) => Convert.ToDecimal(GetValue(i));
        public double GetDouble(int i) => Convert.ToDouble(GetValue(i));
        public float GetFloat(int i) => Convert.ToSingle(GetValue(i));
        public Guid GetGuid(int i) => (Guid)GetValue(i);
        public short GetInt16(int i) => Convert.ToInt16(GetValue(i));
        public int GetInt32(int i) => Convert.ToInt32(GetValue(i));
        public long GetInt64(int i) => Convert.ToInt64(GetValue(i));
        public string GetString(int i) => Convert.ToString(GetValue(i));
        public DataTable GetSchemaTable() => null;
    }
}
