using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Requests.Data;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Search;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Requests.Data.GetCompabilityElementsTreeRequest))]
public interface IGetCompabilityElementsTreeRequest : IGetCompabilityElementsRequest
{
    ClassificationTreeOptions Options { get; set; }
    string FilterString { get; set; }
    TreeFilterOptions FilterOptions { get; set; }
}
