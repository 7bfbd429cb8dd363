/*
 * Security data for one structural unit, whose only own member is the unit it secures.
 */
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;

/// <summary>
/// Serialization writes StructureSecurity's members; an unregistered implementation falls back to
/// this interface's members instead of failing.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Data.Models.Security.StructureSecurity))]
public interface IStructureSecurity : IAccessControlObject
{
	/// <summary>
	/// Structural unit
	/// </summary>
	IStructureItemWithSecurity StructureItem { get; set; }
}
