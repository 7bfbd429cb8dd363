using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Responses.Base;

/// <summary>
/// Marks a Web API response model.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Data.Responses.Base.WebApiResponse))]
public interface IWebApiResponse
{
}
