using System.Collections.Generic;

using Welletec.Polynom.Engine.Common.Search;


namespace Welletec.Polynom.Engine.Orm.Interfaces
{
    /// <summary>
    /// Коллекция условий
    /// </summary>
    public interface ISqlSearchConditionCollection : IEnumerable<ISqlSearchCondition>, ISqlCommandBuilder
    {
        /// <summary>
        /// Родительский построитель
        /// </summary>
        ISqlCommandBuilder Parent { get; }

        /// <summary>
        /// Операция объединения условий
        /// </summary>
        LogicalOperator UnionOperator { get; set; }

        /// <summary>
        /// Количество элементов в коллекции
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Группы условий
        /// </summary>
        ISqlSearchConditionGroups Groups { get; }
       
        /// <summary>
        /// Получение условия, находящегося в указанной позиции
        /// </summary>
        /// <param name="index">Index in collection</param>
        ISqlSearchCondition this[int index] { get; }

        /// <summary>
        /// Добавить условия
        /// </summary>
        /// <param name="cnd">Условие</param>
        void Add(ISqlSearchCondition cnd);

        /// <summary>
        /// Добавление дополнительного условия
        /// </summary>
        /// <param name="column">Вычисляемое выражение</param>
        /// <param name="compMethod">Операция сравнения</param>
        ISqlSearchCondition Add(IColumn column, ComparisonMethod compMethod);

        /// <summary>
        /// Добавление дополнительного условия
        /// </summary>
        /// <param name="column">Вычисляемое выражение</param>
        /// <param name="compMethod">Операция сравнения</param>
        /// <param name="parameterName">Имя параметра</param>
        ISqlSearchCondition Add(IColumn column, ComparisonMethod compMethod, string parameterName);

        /// <summary>
        /// Добавление дополнительного условия
        /// </summary>
        /// <param name="column">Вычисляемое выражение</param>
        /// <param name="compMethod">Операция сравнения</param>
        /// <param name="subQuery">Подзапрос</param>
        ISqlSearchCondition Add(IColumn column, ComparisonMethod compMethod, ISqlSelectBuilder subQuery);


        /// <summary>
        /// Добавление дополнительного условия
        /// </summary>
        /// <param name="leftColumn">Левая часть выражения</param>
        /// <param name="compMethod">Операция сравнения</param>
        /// <param name="rightColumn">Правая часть выражения</param>
        ISqlSearchCondition Add(IColumn leftColumn, ComparisonMethod compMethod, IColumn rightColumn);

        /// <summary>
        /// Добавление дополнительного условия
        /// </summary>
        /// <param name="columnInfo">Вычисляемое выражение</param>
        /// <param name="compMethod">Операция сравнения</param>
        ISqlSearchCondition Add(ColumnInfo columnInfo, ComparisonMethod compMethod);

        /// <summary>
        /// Добавление дополнительного условия
        /// </summary>
        /// <param name="columnInfo">Вычисляемое выражение</param>
        /// <param name="compMethod">Операция сравнения</param>
        /// <param name="parameterName">Параметр</param>
        ISqlSearchCondition Add(ColumnInfo columnInfo, ComparisonMethod compMethod, string parameterName);

        /// <summary>
        /// Добавление дополнительного условия
        /// </summary>
        /// <param name="columnInfo">Вычисляемое выражение</param>
        /// <param name="compMethod">Операция сравнения</param>
        /// <param name="subQuery">Подзапрос</param>
        ISqlSearchCondition Add(ColumnInfo columnInfo, ComparisonMethod compMethod, ISqlSelectBuilder subQuery);

        /// <summary>
        /// Добавление дополнительного условия
        /// </summary>
        /// <param name="leftColumnInfo">Левая часть выражения</param>
        /// <param name="compMethod">Операция сравнения</param>
        /// <param name="rightColumnInfo">Правая часть выражения</param>
        ISqlSearchCondition Add(ColumnInfo leftColumnInfo, ComparisonMethod compMethod, ColumnInfo rightColumnInfo);

        /// <summary>
        /// Добавление дополнительного условия
        /// </summary>
        /// <param name="leftColumnInfo">Левая часть выражения</param>
        /// <param name="compMethod">Операция сравнения</param>
        /// <param name="rightColumn">Правая часть выражения</param>
        ISqlSearchCondition Add(ColumnInfo leftColumnInfo, ComparisonMethod compMethod, IColumn rightColumn);

        /// <summary>
        /// Удаление выражения в указанной позиции
        /// </summary>
        /// <param name="index">Индекс</param>
        void RemoveAt(int index);

        /// <summary>
        /// Удаляет указанное условие
        /// </summary>
        /// <param name="cnd">Условие</param>
        void Remove(ISqlSearchCondition cnd);

        /// <summary>
        /// Очищает коллекцию условий
        /// </summary>
        void Clear();
    }
}
