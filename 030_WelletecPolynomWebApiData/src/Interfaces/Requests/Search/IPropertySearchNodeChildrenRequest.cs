using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Attributes;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Requests.Search;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Search;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Requests.Search.PropertySearchNodeChildrenRequest))]
public interface IPropertySearchNodeChildrenRequest : IPropertySearchTreeRequest
{
    IIdentifiableObject NodeObject { get; set; }
    int StartIndex { get; set; }
    int EndIndex { get; set; }
}
