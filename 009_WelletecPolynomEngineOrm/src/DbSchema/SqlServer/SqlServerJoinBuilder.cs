using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbSchema.SqlServer
{
    /// <summary>
    /// Формирователь одного блока 'JOIN' для sql-запроса
    /// </summary>
    class SqlServerJoinBuilder : SqlJoinBuilder
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="driver"></param>
        public SqlServerJoinBuilder(IDriver driver)
            : base(driver)
        {
            // The condition tree is created in the base constructor chain before the table is set,
            // so the ON clause uses SQL Server conditions.
            ConditionTree = new SqlServerSearchConditionTree(this);
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="joinedTable">Объединяемая таблица</param>
        /// <param name="driver"></param>
        public SqlServerJoinBuilder(ITable joinedTable, IDriver driver)
            : this(driver)
        {
            SetTable(joinedTable);
        }
    }
}
