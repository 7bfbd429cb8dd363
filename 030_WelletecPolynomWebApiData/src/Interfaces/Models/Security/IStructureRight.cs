using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;

/// <summary>
/// No discriminator is declared, so the JSON carries no type marker. A runtime type other than
/// StructureRight is written with only this interface's members; new implementations must be
/// registered here to keep their extra members.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Data.Models.Security.StructureRight))]
public interface IStructureRight : IAccessControlObject
{
	/// <summary>
	/// Security element
	/// </summary>
	IRole Subject { get; set; }

	/// <summary>
	/// Read access
	/// </summary>
	bool Read { get; set; }

	/// <summary>
	/// Read/write access
	/// </summary>
	bool ReadWrite { get; set; }

	/// <summary>
	/// Creating/deleting objects
	/// </summary>
	bool CreatingDeleting { get; set; }

	/// <summary>
	/// Whether the Read right may be changed
	/// </summary>
	bool CanChangeRead { get; set; }

	/// <summary>
	/// Whether the ReadWrite right may be changed
	/// </summary>
	bool CanChangeReadWrite { get; set; }

	/// <summary>
	/// Whether the CreatingDeleting right may be changed
	/// </summary>
	bool CanChangeCreatingDeleting { get; set; }

	/// <summary>
	/// Does the reference administrator override right
	/// </summary>
	bool IsOverriddenByReferenceAdministratorRight { get; set; }
}
