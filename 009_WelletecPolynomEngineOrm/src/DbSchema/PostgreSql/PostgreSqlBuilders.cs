using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbSchema.PostgreSql
{
    internal class PostgreSqlWhereBuilder : SqlWhereBuilder
    {
        public PostgreSqlWhereBuilder(IDriver driver)
            : base(driver)
        {
            ConditionTree = new PostgresSearchConditionTree(this);
        }
    }

    /// <summary>
    /// UPDATE of one table; PostgreSQL takes no FROM for the updated table itself, so From stays empty.
    /// </summary>
    internal class PostgreSqlUpdateBuilder : SqlUpdateBuilder
    {
        public PostgreSqlUpdateBuilder(IDriver driver, ITable table)
            : base(driver)
        {
            Table = table;
            From = new PostgreSqlFromBuilder(driver);
            Where = new PostgreSqlWhereBuilder(driver);
        }
    }

    internal class PostgreSqlDeleteBuilder : SqlDeleteBuilder
    {
        public PostgreSqlDeleteBuilder(IDriver driver, ITable table)
            : base(driver)
        {
            From = new PostgreSqlFromBuilder(driver);
            From.AddTable(table);
            Where = new PostgreSqlWhereBuilder(driver);
        }
    }
}
