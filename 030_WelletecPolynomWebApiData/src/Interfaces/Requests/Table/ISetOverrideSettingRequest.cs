/*
 * Sets whether a structure object's settings are overridden by pairing the structure identifier
 * with a boolean marker.
 */
using Welletec.Polynom.Web.Api.Data.Requests.Table;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Table;

/// <summary>
/// Like ISetInheritanceSettings, it inherits no request interface. SetOverrideSettingRequest is the
/// registered class and is written without a type discriminator.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(SetOverrideSettingRequest))]
public interface ISetOverrideSettingRequest
{
    /// <summary>
    /// Идентификатор объекта структуры
    /// </summary>
    IIdentifiableObject StructureItem { get; set; }
    /// <summary>
    /// Маркер переопределения
    /// </summary>
    bool IsOverridden { get; set; }
}
