using System;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Search
{
    /// <summary>
    ///     Условие сравнения с признаком (например, “Класс = Стандарты”)
    /// </summary>
    public class ComparingCondition : NamedObject, IComparingCondition
    {
        /// <summary>
        ///     Признак того, что условие сравнения разрешено
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        ///     Признак того, что условие сравнения обязательно для выполнения
        /// </summary>
        public bool IsMandatory { get; set; }

        /// <summary>
        ///     Правая часть условия сравнения
        /// </summary>
        public IComparingConditionDefinition ComparingConditionDefinition { get; set; }

        /// <summary>
        ///     Левая часть условия сравнения
        /// </summary>
        public IComparingConditionDefinitionEnd ComparingConditionDefinitionEnd { get; set; }

        /// <summary>
        ///     Ссылка на определение свойства, которым долженумеет владеть объект, удовлетворяющий данному условию сравнения
        /// </summary>
        public IPropertyDefinitionWithItems PropertyDefinition { get; set; }

        /// <inheritdoc />
        [Obsolete("Устаревшее свойство. Используйте свойство AccessRight")]
        public bool WriteAccess { get; set; }
    }
}
