using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;

/// <summary>
/// Asks for the default location of the object it names.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Data.Requests.Base.GetDefaultLocation))]
public interface IGetDefaultLocation : IIdentifiableObject, IWebApiRequest
{
}
