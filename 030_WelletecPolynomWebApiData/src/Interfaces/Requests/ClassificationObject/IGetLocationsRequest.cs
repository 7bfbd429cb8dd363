using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.ClassificationObject;

/// <summary>
/// Запрос на получение расположений объектов.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Data.Requests.ClassificationObject.GetLocationsRequest))]
public interface IGetLocationsRequest
{
    /// <summary>
    /// Объекты.
    /// </summary>
    List<IIdentifiableObject> Identifiers { get; set; }
    
}
