using System;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Search
{
    /// <summary>
    ///     Правая часть условия сравнения, может представлять свойство или ссылку
    /// </summary>
    public class ComparingConditionDefinition : NamedObject, IComparingConditionDefinition
    {
        /// <summary>
        ///     Код
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        ///     Операция сравнения
        /// </summary>
        public int Operation { get; set; }

        /// <summary>
        ///     Доступные опции операции
        /// </summary>
        public int Options { get; set; }

        /// <summary>
        ///     Признак того, что определение является обязательным для задания в условии
        /// </summary>
        public bool IsMandatory { get; set; }

        /// <summary>
        ///     Ссылка на определение ссылки
        /// </summary>
        public IIdentifiableObject LinkDefinition { get; set; }

        /// <summary>
        ///     Левая часть сравнения (исходный конец свойства или ссылки)
        /// </summary>
        public IComparingConditionDefinitionEnd Source { get; set; }

        /// <summary>
        ///     Правая часть сравнения (целевой конец свойства или ссылки)
        /// </summary>
        public IComparingConditionDefinitionEnd Destination { get; set; }

        /// <summary>
        ///     Текущий тип смешанного условия
        /// </summary>
        public PropertyMixedComparisonType CurrentType { get; set; }

        /// <inheritdoc />
        [Obsolete("Устаревшее свойство. Используйте свойство AccessRight")]
        public bool WriteAccess { get; set; }
    }
}
