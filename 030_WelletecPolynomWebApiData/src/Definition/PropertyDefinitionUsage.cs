using System.Collections.Generic;

namespace Welletec.Polynom.Web.Api.Data.Definition
{
    /// <summary>
    /// Информация о использовании свойства в АК.
    /// </summary>
    public class PropertyDefinitionUsage
    {
        /// <summary>
        /// Признак того, что в свойствах АК присутствуют какие-либо значения.
        /// </summary>
        public bool HasValues { get; set; }

        /// <summary>
        /// АК, в которых используется свойство.
        /// </summary>
        public List<Contract> Contracts { get; set; } = new List<Contract>();
    }
}
