using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbContext;

/// <summary>
/// Rows a query bulk-copies into a table: the reader that streams them and the table they are
/// copied into.
/// </summary>
public class BulkCopyQueryData
{
    public BulkCopyQueryData(BulkCopyReader reader)
    {
        Reader = reader ?? throw new ArgumentNullException(nameof(reader));
    }

    public BulkCopyReader Reader { get; }

    public ITable Table => Reader.Table;

    public void SetData(object data) => Reader.SetData(data);

    /// <summary> Drops the rows the reader holds so the cached query keeps no objects alive. </summary>
    public void ClearData() => Reader.Close();
}
