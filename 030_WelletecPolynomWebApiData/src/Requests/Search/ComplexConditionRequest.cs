using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Search;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Search
{
    /// <summary>
    /// Описывает модель запроса сложного условия
    /// </summary>
    public class ComplexConditionRequest : WebApiRequest, IComplexConditionRequest
    {
        /// <inheritdoc />
        public bool Enabled { get; set; }

        /// <inheritdoc />
        public IntersectionType IntersectionType { get; set; }

        /// <inheritdoc />
        public List<ISimpleConditionRequest> SimpleConditions { get; set; }

        /// <inheritdoc />
        public List<IComplexConditionRequest> ComplexConditions { get; set; }

        /// <inheritdoc />
        public List<ICompatibilityConditionForElementRequest> ElementConditions { get; set; }

        /// <inheritdoc />
        public List<ICompatibilityConditionForPropValueRequest> PropValueConditions { get; set; }
    }
}
