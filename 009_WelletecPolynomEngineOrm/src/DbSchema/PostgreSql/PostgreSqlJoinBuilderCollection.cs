using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbSchema.PostgreSql
{
    internal class PostgreSqlJoinBuilderCollection : SqlJoinBuilderCollection
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="owner">Владелец.</param>
        public PostgreSqlJoinBuilderCollection(ISqlCommandBuilder owner)
            : base(owner)
        {
        }

        /// <summary>
        /// Добавляет соединяемый элемент.
        /// </summary>
        /// <param name="joinedTable">Соединяемый элемент.</param>
        /// <param name="alias">Псевдоним.</param>
        /// <param name="type">Тип соединения двух таблиц, используемое в инструкции SQL.</param>
        /// <returns>Сборщика соединяемых элементов</returns>
        public override ISqlJoinBuilder Add(ITable joinedTable, string alias, JoinType type = JoinType.Inner)
        {
            // The alias and join type are set before the builder is added to the collection.
            var joinBuilder = new PostgreSqlJoinBuilder(joinedTable, Owner.Driver) { Alias = alias, Type = type };
            Add(joinBuilder);

            return joinBuilder;
        }
    }
}
