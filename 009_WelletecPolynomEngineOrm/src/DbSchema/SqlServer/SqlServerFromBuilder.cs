using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbSchema.SqlServer
{
    /// <summary>
    /// Формирователь блока 'FROM' для sql-запроса
    /// </summary>
    class SqlServerFromBuilder : SqlFromBuilder
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="driver"></param>
        public SqlServerFromBuilder(IDriver driver)
            : base(driver)
        { }
    }
}
