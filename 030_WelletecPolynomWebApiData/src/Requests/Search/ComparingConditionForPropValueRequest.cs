using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Search;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Search
{
    /// <summary>
    /// Условие сравнения для значения свойства
    /// </summary>
    public class ComparingConditionForPropValueRequest : WebApiRequest, IComparingConditionForPropValueRequest
    {
        /// <inheritdoc />
        public bool IsEnabled { get; set; }

        /// <inheritdoc />
        public IIdentifiableObject ComparingConditionDefinition { get; set; }

        /// <inheritdoc />
        public IIdentifiableObject PropertyValue { get; set; }
    }
}
