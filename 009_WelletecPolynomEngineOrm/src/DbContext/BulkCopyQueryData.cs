using Welletec.Polynom.Engine.Common.Identificable;

using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbContext;

/// <summary>
/// Identifiers a query reads through a virtual table: the reader that bulk-copies them and the
/// table they are copied into.
/// </summary>
public class BulkCopyQueryData
{
    public BulkCopyQueryData(IdsDataReader reader)
    {
        Reader = reader ?? throw new ArgumentNullException(nameof(reader));
    }

    public IdsDataReader Reader { get; }

    public ITable Table => Reader.Table;

    public void SetData(IReadOnlyCollection<CoreObjectIdentifier> identifiers) => Reader.SetData(identifiers);
}
