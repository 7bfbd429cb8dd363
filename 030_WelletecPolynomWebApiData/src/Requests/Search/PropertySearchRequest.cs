/*
 * Base request for a property search within one owner scope. It carries a complex condition, a
 * page number and page size, a fast-search switch and a property-values request.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Search;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Attributes;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Search;

public class PropertySearchRequest : WebApiRequest, IPropertySearchRequest
{
    public IIdentifiableObject OwnerScope { get; set; }

    public IComplexConditionRequest Condition { get; set; }

    public int PageNumber { get; set; }
    public int PageSize { get; set; }
    public bool FastSearch { get; set; }
    /// <summary>
    /// Each instance gets its own AblePropertyValuesRequest, so the derived tree and
    /// stored-condition requests also start with a non-null Values.
    /// </summary>
    public IAblePropertyValuesRequest Values { get; set; } = new AblePropertyValuesRequest();
}
