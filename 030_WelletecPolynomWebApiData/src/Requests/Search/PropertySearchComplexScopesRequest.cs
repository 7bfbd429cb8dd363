/*
 * Request data for a property search over a grouped owner scope. It has the same Condition,
 * PageNumber, PageSize and Values fields as PropertySearchRequest, but it does not inherit from
 * that class, so it has no FastSearch switch and no single OwnerScope.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Search;
using Welletec.Polynom.Web.Api.Data.Requests.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Attributes;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Search
{
    public class PropertySearchComplexScopesRequest : WebApiRequest, IPropertySearchComplexScopesRequest
    {
        public IGroupedPropertyOwnerScope GroupedOwnerScope { get; set; }

        public IComplexConditionRequest Condition { get; set; }

        public int PageNumber { get; set; }
        public int PageSize { get; set; }

        /// <summary>
        /// Each instance gets its own AblePropertyValuesRequest, so Values is non-null unless a
        /// caller replaces it.
        /// </summary>
        public IAblePropertyValuesRequest Values { get; set; } = new AblePropertyValuesRequest();
    }
}
