using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Requests.Identifiers;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Identifiers;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Requests.Identifiers.UpdateSerialNumbersRequest))]
public interface IUpdateSerialNumbersRequest
{
    IIdentifiableObject? Identifier { get; set; }
    ISerialNumbers? SerialNumbers { get; set; }
}
