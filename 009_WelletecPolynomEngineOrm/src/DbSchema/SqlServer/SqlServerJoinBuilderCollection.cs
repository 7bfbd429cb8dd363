using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbSchema.SqlServer
{
    /// <summary>
    /// Коллекция formatter'ов 'join' для sql-запроса
    /// </summary>
    class SqlServerJoinBuilderCollection : SqlJoinBuilderCollection
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="owner">Владелец</param>
        public SqlServerJoinBuilderCollection(ISqlCommandBuilder owner)
            : base(owner)
        { }

        /// <summary>
        /// Добавить formatter
        /// </summary>
        /// <param name="joinedTable">Объединяемая таблица</param>
        /// <param name="alias">Псевдоним</param>
        /// <param name="type">Тип операции JOIN</param>
        public override ISqlJoinBuilder Add(ITable joinedTable, string alias, JoinType type = JoinType.Inner)
        {
            // Each call creates a new builder, so adding the same table twice gives two joins and
            // needs distinct aliases.
            SqlServerJoinBuilder sqlJoinBuilder = new SqlServerJoinBuilder(joinedTable, Owner.Driver);
            sqlJoinBuilder.Alias = alias;
            sqlJoinBuilder.Type = type;
            Add(sqlJoinBuilder);

            return sqlJoinBuilder;
        }
    }
}
