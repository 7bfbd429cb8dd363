using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Requests.Data;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Search;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Requests.Data.GetCompabilityElementsTreeNodeRequest))]
public interface IGetCompabilityElementsTreeNodeRequest : IGetCompabilityElementsTreeRequest
{
    IIdentifiableObject NodeObject { get; set; }
    int StartIndex { get; set; }
    int EndIndex { get; set; }
}
