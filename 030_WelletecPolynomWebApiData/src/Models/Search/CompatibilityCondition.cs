using System.Collections.Generic;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Links;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;

namespace Welletec.Polynom.Web.Api.Data.Models.Search
{
    /// <summary>
    ///     Условие сопоставления
    /// </summary>
    public class CompatibilityCondition : Condition, ICompatibilityCondition
    {
        /// <summary>
        ///     Концевика ссылки
        /// </summary>
        public ILinkDefinitionEnd LinkDefinitionEnd { get; set; }

        /// <summary>
        ///     Набор условий сравнения
        /// </summary>
        public List<IComparingCondition> ComparingConditions { get; set; } = new List<IComparingCondition>();
    }
}
