using Welletec.Polynom.Engine.Orm.Enums;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbSchema.PostgreSql
{
    /// <summary>
    /// Групповая инструкция SELECT для PostgreSql.
    /// </summary>
    internal class PostgreSqlSelectGroupBuilder : SqlSelectGroupBuilder
    {
        #region Конструкторы

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="driver">Драйвер.</param>
        /// <param name="selectType">Групповая инструкция SELECT.</param>
        /// <param name="leftSelectBuilder">Первая инструкция SELECT.</param>
        /// <param name="rightSelectBuilder">Вторая инструкция SELECT.</param>
        /// <param name="unionAll">Значение, указывающее, что сохраняет повторяющиеся строки.</param>
        public PostgreSqlSelectGroupBuilder(IDriver driver, SelectGroupType selectType, ISqlSelectBuilder leftSelectBuilder,
            ISqlSelectBuilder rightSelectBuilder, bool unionAll)
            : base(driver, selectType, leftSelectBuilder, rightSelectBuilder, unionAll)
        {
            // The clause builders are swapped for their PostgreSQL versions, as in
            // PostgreSqlSelectBuilder.
            From = new PostgreSqlFromBuilder(driver);

            Joins = new PostgreSqlJoinBuilderCollection(this);

            Where = new PostgreSqlWhereBuilder(driver);

            OrderBy = new PostgreSqlOrderByBuilder(driver);
        }
        #endregion

        /// <summary>
        /// Создает кросс SELECT.
        /// </summary>
        /// <returns>SELECT.</returns>
        public override ISqlSelectBuilder CreateSuperSelect()
        {
            if (string.IsNullOrEmpty(Alias))
            {
                // The grouped select needs an alias before it is wrapped as a subquery.
                Alias = $"Subquery_{GetHashCode()}";
            }

            var result = new PostgreSqlSelectBuilder(Driver);
            result.From.SetSubQuery(this);

            return result;
        }

    }
}
