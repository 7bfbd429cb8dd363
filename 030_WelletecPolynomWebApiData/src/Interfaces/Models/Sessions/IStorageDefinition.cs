/*
 * Identifies a stored session by its Guid and pairs it with a name shown to users.
 */
using System;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Sessions;

/// <summary>
/// StorageDefinition is the registered implementation; any other implementation serializes as this
/// interface.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Data.Models.Sessions.StorageDefinition))]
public interface IStorageDefinition
{
	/// <summary>
	/// Session id
	/// </summary>
	public Guid StorageId { get; set; }

	/// <summary>
	/// Display name
	/// </summary>
	public string DisplayName { get; set; }
}
