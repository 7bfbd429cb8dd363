using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Search;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Search
{
    /// <summary>
    /// Условия включения по совместимости для связи с элементом
    /// </summary>
    public class CompatibilityConditionForElementRequest : WebApiRequest, ICompatibilityConditionForElementRequest
    {
        /// <inheritdoc />
        public bool Enabled { get; set; }

        /// <inheritdoc />
        public IIdentifiableObject Element { get; set; }

        /// <inheritdoc />
        public IIdentifiableObject LinkDefinitionEnd { get; set; }

        /// <inheritdoc />
        public List<IIdentifiableObject> EnabledComparingConditionDefinitions { get; set; }
    }
}
