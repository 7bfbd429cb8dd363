using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;

/// <summary>
/// The access right to a classification object; written as its model (with the object's identifier).
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Data.Models.Security.ClassificationAccessRight))]
public interface IClassificationAccessRight
{
    AccessRights AccessRight { get; set; }
}
