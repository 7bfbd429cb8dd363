using System.Collections.Generic;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Sql
{
    /// <summary>
    /// Bulk insert into one table; each row is a list of values matched to columns by position.
    /// </summary>
    public interface IPolynomSqlInsert
    {
        /// <summary>
        /// The table this insert writes to, fixed when the object is created.
        /// </summary>
        ITable Table { get; }

        /// <summary>
        /// Вставка в таблицу
        /// </summary>
        /// <param name="rowValues">Новые строки: значения должны быть в том же порядке,
        /// что и в списке колонок при создании объекта этого класса</param>
        /// <exception cref="SqlException">Неполучается записать строку в БД</exception>
        void Insert(IList<IReadOnlyList<object>> rowValues);

        /// <summary>
        /// Вставка в таблицу
        /// </summary>
        /// <param name="columns">Колонки</param>
        /// <param name="rowValues">Новые строки: значения должны быть в том же порядке,
        /// что и в списке <paramref name="columns"/></param>
        /// <exception cref="SqlException">Неполучается записать строку в БД</exception>
        void Insert(IReadOnlyList<IColumn> columns, IList<IReadOnlyList<object>> rowValues);
    }
}
