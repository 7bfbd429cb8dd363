/*
 * PostgreSQL ORDER BY builder that only passes the driver to SqlOrderByBuilder;
 * PostgreSqlSelectBuilder appends its output after WHERE.
 */
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbSchema.PostgreSql
{
    /// <summary>
    /// Сборщик условий сортировки для PostgreSql.
    /// </summary>
    internal class PostgreSqlOrderByBuilder : SqlOrderByBuilder
    {
        #region Конструкторы

        public PostgreSqlOrderByBuilder(IDriver driver)
            : base(driver)
        {
        }
        #endregion
    }
}
