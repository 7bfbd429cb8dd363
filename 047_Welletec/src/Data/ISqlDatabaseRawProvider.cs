/*
 * Reads, writes and clears a SQL table described by an intermediate schema, with each row carried
 * as an object array.
 */
using System.Collections.Generic;

namespace Welletec.Data
{
    public interface ISqlDatabaseRawProvider
    {
        IEnumerable<object[]> ReadTable(SqlTableIntermediateSchema schema);
        void WriteTable(SqlTableIntermediateSchema schema, IEnumerable<object[]> data);
        void ClearTable(SqlTableIntermediateSchema schema);
    }
}
