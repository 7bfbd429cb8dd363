using System.Data;

using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbContext;

/// <summary>
/// Base of the readers a bulk copy takes: each Read fills CurrentRecord, one value per column of
/// the destination table, and the IDataReader members read from it.
/// </summary>
public abstract class BulkCopyReader : IBulkCopyReader
{
    protected BulkCopyReader(ITable table)
    {
        Table = table ?? throw new ArgumentNullException(nameof(table));
        CurrentRecord = new object[table.Columns.Count];
    }

    public ITable Table { get; }

    protected object[] CurrentRecord { get; }

    public abstract int Count { get; }

    public abstract void SetData(object data);

    public abstract bool Read();

    public virtual void Close() => IsClosed = true;

    public virtual void Dispose() => Close();

    public bool IsClosed { get; protected set; }

    public int FieldCount => CurrentRecord.Length;

    public object this[int i] => GetValue(i);

    public object this[string name] => GetValue(GetOrdinal(name));

    public int Depth => 0;

    public int RecordsAffected => -1;

    public bool NextResult() => false;

    public object GetValue(int i) => CurrentRecord[i] ?? DBNull.Value;

    public int GetValues(object[] values)
    {
        var count = Math.Min(values.Length, FieldCount);
        for (var i = 0; i < count; i++)
            values[i] = GetValue(i);
        return count;
    }

    public string GetName(int i) => Table.Columns[i].Name;

    public int GetOrdinal(string name) => Table.Columns.IndexOf(name);

    public Type GetFieldType(int i) => CurrentRecord[i]?.GetType() ?? typeof(object);

    public string GetDataTypeName(int i) => GetFieldType(i).Name;

    public bool IsDBNull(int i) => CurrentRecord[i] == null || CurrentRecord[i] is DBNull;

    public short GetInt16(int i) => Convert.ToInt16(CurrentRecord[i]);

    public int GetInt32(int i) => Convert.ToInt32(CurrentRecord[i]);

    public long GetInt64(int i) => Convert.ToInt64(CurrentRecord[i]);

    public bool GetBoolean(int i) => Convert.ToBoolean(CurrentRecord[i]);

    public byte GetByte(int i) => Convert.ToByte(CurrentRecord[i]);

    public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length) => throw new NotSupportedException();

    public char GetChar(int i) => Convert.ToChar(CurrentRecord[i]);

    public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length) => throw new NotSupportedException();

    public IDataReader GetData(int i) => throw new NotSupportedException();

    public DateTime GetDateTime(int i) => Convert.ToDateTime(CurrentRecord[i]);

    public decimal GetDecimal(int i) => Convert.ToDecimal(CurrentRecord[i]);

    public double GetDouble(int i) => Convert.ToDouble(CurrentRecord[i]);

    public float GetFloat(int i) => Convert.ToSingle(CurrentRecord[i]);

    public Guid GetGuid(int i) => (Guid)CurrentRecord[i];

    public string GetString(int i) => Convert.ToString(CurrentRecord[i]);

    public DataTable GetSchemaTable() => throw new NotSupportedException();
}
