using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbSchema.SqlServer
{
    /// <summary>
    /// Формирователь блока 'ORDER BY' для sql-запроса
    /// </summary>
    class SqlServerOrderByBuilder : SqlOrderByBuilder
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="driver"></param>
        public SqlServerOrderByBuilder(IDriver driver)
            : base(driver)
        { }
    }
}
