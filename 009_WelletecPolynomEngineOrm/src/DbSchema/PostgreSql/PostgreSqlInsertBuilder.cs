/*
 * PostgreSQL insert builder that keeps SqlInsertBuilder's behavior and passes the driver and
 * target table through.
 */
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbSchema.PostgreSql
{
    internal class PostgreSqlInsertBuilder : SqlInsertBuilder
    {
        public PostgreSqlInsertBuilder(IDriver driver, ITable table)
            : base(driver, table)
        {
        }
    }
}
