using System.Data;
using Welletec.Polynom.Engine.Common.Identificable;

using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbContext;

/// <summary>
/// Reads object identifiers as rows of a virtual table: the first column takes ObjectId, the second
/// (when the table has one) TypeId. Bulk copy reads it into that table.
/// </summary>
public class IdsDataReader : IBulkCopyReader
{
    private IReadOnlyList<CoreObjectIdentifier> _data = [];
    private int _position = -1;

    public IdsDataReader(ITable table)
    {
        Table = table ?? throw new ArgumentNullException(nameof(table));
    }

    public ITable Table { get; }

    public int Count => _data.Count;

    public void SetData(IReadOnlyCollection<CoreObjectIdentifier> identifiers)
    {
        _data = identifiers as IReadOnlyList<CoreObjectIdentifier> ?? [.. identifiers];
        _position = -1;
        IsClosed = false;
    }

    public int FieldCount => Table.Columns.Count;

    public object this[int i] => GetValue(i);

    public object this[string name] => GetValue(GetOrdinal(name));

    public int Depth => 0;

    public bool IsClosed { get; private set; }

    public int RecordsAffected => -1;

    public bool Read() => ++_position < _data.Count;

    public bool NextResult() => false;

    public void Close()
    {
        IsClosed = true;
        _position = -1;
    }

    public void Dispose() => Close();

    public object GetValue(int i)
    {
        var id = _data[_position];
        return i == 0 ? id.ObjectId : id.TypeId;
    }

    public int GetValues(object[] values)
    {
        var count = Math.Min(values.Length, FieldCount);
        for (var i = 0; i < count; i++)
            values[i] = GetValue(i);
        return count;
    }

    public string GetName(int i) => Table.Columns[i].Name;

    public int GetOrdinal(string name) => Table.Columns.IndexOf(name);

    public Type GetFieldType(int i) => i == 0 ? typeof(int) : typeof(short);

    public string GetDataTypeName(int i) => GetFieldType(i).Name;

    public bool IsDBNull(int i) => false;

    public short GetInt16(int i) => Convert.ToInt16(GetValue(i));

    public int GetInt32(int i) => Convert.ToInt32(GetValue(i));

    public long GetInt64(int i) => Convert.ToInt64(GetValue(i));

    public bool GetBoolean(int i) => throw new InvalidCastException();

    public byte GetByte(int i) => throw new InvalidCastException();

    public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length) => throw new InvalidCastException();

    public char GetChar(int i) => throw new InvalidCastException();

    public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length) => throw new InvalidCastException();

    public IDataReader GetData(int i) => throw new NotSupportedException();

    public DateTime GetDateTime(int i) => throw new InvalidCastException();

    public decimal GetDecimal(int i) => Convert.ToDecimal(GetValue(i));

    public double GetDouble(int i) => Convert.ToDouble(GetValue(i));

    public float GetFloat(int i) => Convert.ToSingle(GetValue(i));

    public Guid GetGuid(int i) => throw new InvalidCastException();

    public string GetString(int i) => Convert.ToString(GetValue(i));

    public DataTable GetSchemaTable() => throw new NotSupportedException();
}
