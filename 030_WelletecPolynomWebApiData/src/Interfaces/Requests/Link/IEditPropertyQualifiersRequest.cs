using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Requests.Data;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Link;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Requests.Data.EditPropertyQualifiersRequest))]
public interface IEditPropertyQualifiersRequest : IWebApiRequest
{
    int ComparingConditionDefinitionEndId { get; set; }
    IIdentifiableObject PropertyQualifierIdentifier { get; set; }
}
