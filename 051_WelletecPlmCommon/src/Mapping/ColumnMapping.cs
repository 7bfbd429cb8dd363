/*
 * Holds one column's description: an optional name, a database type, a lambda that reads the
 * value, and long and Unicode flags.
 */
using System.Data;
using System.Linq.Expressions;

namespace Welletec.Plm.Common.Mapping
{
    public class ColumnMapping
    {
        public string? Name { get; set; }
        public DbType ColumnType { get; set; }
        public LambdaExpression Accessor { get; set; } = null!;

        public bool IsLong { get; set; }

        public bool IsUnicode { get; set; }
    }
}
