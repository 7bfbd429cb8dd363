/*
 * PostgreSQL FROM builder that adds nothing to SqlFromBuilder and only passes the driver through.
 */
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbSchema.PostgreSql
{
    /// <summary>
    /// From для Postgre SQL.
    /// </summary>
    internal class PostgreSqlFromBuilder : SqlFromBuilder
    {
        #region Конструкторы

        public PostgreSqlFromBuilder(IDriver driver)
            : base(driver)
        {
        }

        #endregion
    }
}
