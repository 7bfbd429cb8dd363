using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbSchema
{
    /// <summary>
    /// Описывает коллекцию столбцов таблицы 
    /// </summary>
    internal class ColumnCollection : RelationalElementCollection<IColumn>, IColumnCollection
    { }
}
