using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Attributes;
using Welletec.Polynom.Web.Api.Data.Requests.Search;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Search;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Requests.Search.PropertySearchTreeRequest))]
public interface IPropertySearchTreeRequest : IPropertySearchRequest
{
    ClassificationTreeOptions Options { get; set; }
    string FilterString { get; set; }
    TreeFilterOptions FilterOptions { get; set; }
}
