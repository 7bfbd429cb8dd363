using System;
using System.Collections.Generic;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Search
{
    /// <summary>
    ///     Левая часть условия сравнения, которая задает определение свойства или ссылку на элемент
    /// </summary>
    public class ComparingConditionDefinitionEnd : IdentifiableObject, IComparingConditionDefinitionEnd
    {
        /// <summary>
        ///     Ссылка на определение свойства, которое задано в правой части условия
        /// </summary>
        public IIdentifiableObject ComparingConditionDefinition { get; set; }

        /// <summary>
        ///     Ссылка на левую часть ссылки
        /// </summary>
        public IIdentifiableObject LinkDefinitionEnd { get; set; }

        /// <summary>
        ///     Идетификаторы определений свойств
        /// </summary>
        public List<ISearchPropertyQualifier> PropertyQualifiers { get; set; } = new List<ISearchPropertyQualifier>();

        /// <inheritdoc />
        [Obsolete("Устаревшее свойство. Используйте свойство AccessRight")]
        public bool WriteAccess { get; set; }
    }
}
