using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Search;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Search
{
    /// <summary>
    /// Условие для значения строкового или документного свойства
    /// </summary>
    public class CompatibilityConditionForPropValueRequest : WebApiRequest, ICompatibilityConditionForPropValueRequest
    {
        /// <inheritdoc />
        public bool Enabled { get; set; }

        /// <inheritdoc />
        public IIdentifiableObject LinkDefinitionEnd { get; set; }

        /// <inheritdoc />
        public List<IComparingConditionForPropValueRequest> ComparingConditions { get; set; }
    }
}
