using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;

/// <summary>
/// A request about one object, named by its type and object id.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Data.Requests.Base.IdentifierRequest))]
public interface IIdentifierRequest : IIdentifiableObject, IWebApiRequest
{
}
