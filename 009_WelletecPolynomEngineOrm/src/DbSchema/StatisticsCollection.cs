using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbSchema;

/// <summary>
/// Класс, который описывает коллекли статистики таблици в базе данных.
/// </summary>
internal class StatisticsCollection : RelationalElementCollection<IStatistics>, IStatisticsCollection
{ }
