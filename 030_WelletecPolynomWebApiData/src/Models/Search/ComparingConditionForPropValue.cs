using System;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Search
{
    /// <summary>
    ///     Условие сравнения значения свойства с константой (например, “Объем &lt; 10 см3”)
    /// </summary>
    public class ComparingConditionForPropValue : ComparingCondition, IComparingConditionForPropValue
    {
        /// <summary>
        ///     Ссылка на значение свойства
        /// </summary>
        public IIdentifiableObject PropertyValue { get; set; }

        /// <inheritdoc />
        [Obsolete("Устаревшее свойство. Используйте свойство AccessRight")]
        public new bool WriteAccess { get; set; }
    }
}
