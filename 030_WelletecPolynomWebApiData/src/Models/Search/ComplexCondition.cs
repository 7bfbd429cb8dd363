using System.Collections.Generic;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;

namespace Welletec.Polynom.Web.Api.Data.Models.Search
{
    /// <summary>
    ///     Созданное пользователем сложное условие поиска или созданное автоматически на основе созданных словарей
    ///     ограниченного ввода и связей между ними
    /// </summary>
    public class ComplexCondition : Condition, IComplexCondition
    {
        /// <summary>
        ///     Тип пересечения условий
        /// </summary>
        public IntersectionType IntersectionType { get; set; }

        /// <summary>
        ///     Набор значений полей, введенных с использованием простого условия (обязательных и необязательных)
        /// </summary>
        public List<ISimpleCondition> SimpleConditions { get; set; } = new List<ISimpleCondition>();

        /// <summary>
        ///     Набор сложных условий
        /// </summary>
        public List<IComplexCondition> ComplexConditions { get; set; } = new List<IComplexCondition>();

        /// <summary>
        ///     Список условий сопоставлений, заданных относительно элементов, на которые ссылается текущий объект в результате
        ///     поиска
        /// </summary>
        public List<ICompatibilityConditionForElement> ElementConditions { get; set; } =
            new List<ICompatibilityConditionForElement>();

        /// <summary>
        ///     Список условий сравнений, заданных относительно значений свойств текущего объекта в результате поиска
        /// </summary>
        public List<ICompatibilityConditionForPropValue> PropValueConditions { get; set; } =
            new List<ICompatibilityConditionForPropValue>();
    }
}
