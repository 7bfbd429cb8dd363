using Welletec.Polynom.Web.Api.Data.Base;

using System.Collections.Generic;

namespace Welletec.Polynom.Web.Api.Data.Definition
{
    /// <summary>
    /// Конец конкретного сравнивающего условия.
    /// </summary>
    public class ComparingConditionDefinitionEnd: IdentifiableObject
    {
        /// <summary>
        /// Список признаков связи.
        /// </summary>
        public List<PropertyQualifier> PropertyQualifiers { get; set; } = new List<PropertyQualifier>();
    }
}
