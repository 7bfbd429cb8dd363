using System.Collections.Generic;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Search
{
    /// <summary>
    ///     Условие сопоставления элементов
    /// </summary>
    public class CompatibilityConditionForElement : CompatibilityCondition, ICompatibilityConditionForElement
    {
        /// <summary>
        ///     Элемент
        /// </summary>
        public INamedObject Element { get; set; }

        /// <summary>
        ///     Набор определений условий сравнения, применяемых к Element
        /// </summary>
        public List<IIdentifiableObject> EnabledComparingConditionDefinitions { get; set; } =
            new List<IIdentifiableObject>();
    }
}
