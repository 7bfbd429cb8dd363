using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbSchema;

/// <summary>
/// Класс, который описывает коллекли объектов базы данных типа Таблица.
/// </summary>
internal class TableCollection : RelationalElementCollection<ITable>, ITableCollection
{ }
