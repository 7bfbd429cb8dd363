using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Requests.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Extensions;
/// <summary>
/// Класс расширения для сущностей IIdentifierRequest
/// </summary>
public static class IdentifierRequestExtensions
{
    /// <summary>
    /// Преобразование IIdentifierRequest в IIdentifiableObject
    /// </summary>
    /// <param name="other">Объект IIdentifierRequest для преобразования</param>
    public static IIdentifiableObject ToIdentifiableObject(this IIdentifierRequest? other)
    {
        // Null maps to the shared default object rather than null, so callers never receive null
        // back.
        return other is null ? IdentifiableObject.DefaultObject : 
                               IdentifiableObject.Create(other.ObjectId, other.TypeId);
    }

    /// <summary>
    /// Преобразование IIdentifiableObject в IIdentifierRequest
    /// </summary>
    /// <param name="other">Объект IIdentifiableObject для преобразования</param>
    public static IIdentifierRequest ToIdentifierRequest(this IIdentifiableObject? other)
    {
        // Mirror of ToIdentifiableObject: null becomes the shared default identifier, otherwise
        // ObjectId and TypeId are copied as they stand, so a round trip keeps both values.
        return other is null ? IdentifierRequest.DefaultIdentifier : 
                               IdentifierRequest.Create(other.ObjectId, other.TypeId);
    }
}
