using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbSchema.PostgreSql
{
    /// <summary>
    /// Сборщик соединяемых элементов.
    /// </summary>
    internal class PostgreSqlJoinBuilder : SqlJoinBuilder
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="driver">Драйвер.</param>
        public PostgreSqlJoinBuilder(IDriver driver)
            : base(driver)
        {
            // Join conditions are built with the PostgreSQL condition tree, so ILIKE is used for
            // case-insensitive matching.
            ConditionTree = new PostgresSearchConditionTree(this);
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="joinedTable">Соединенная таблица.</param>
        /// <param name="driver">Драйвер.</param>
        public PostgreSqlJoinBuilder(ITable joinedTable, IDriver driver)
            : this(driver)
        {
            // Sets the joined table after the condition tree exists.
            SetTable(joinedTable);
        }
    }
}
