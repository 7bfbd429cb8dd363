using System.Collections.Generic;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;

namespace Welletec.Polynom.Web.Api.Data.Models.Search
{
    /// <summary>
    ///     Условие сопоставления значений свойств
    /// </summary>
    public class CompatibilityConditionForPropValue : CompatibilityCondition, ICompatibilityConditionForPropValue
    {
        /// <summary>
        ///     Набор определений условий сравнения, применяемых к значениям свойств
        /// </summary>
        public new List<IComparingConditionForPropValue> ComparingConditions { get; set; } =
            new List<IComparingConditionForPropValue>();
    }
}
