/*
 * A data reader that also exposes a read-only Count.
 */
using System.Data;

namespace Welletec.Polynom.Engine.Orm.Interfaces;

public interface IBulkCopyReader : IDataReader
{
    int Count { get; }
}
