using System;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Sessions;

/// <summary>
/// StorageId has only a getter here, so code typed against this interface can't reassign it. Only
/// StorageInfo is registered for polymorphic output.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Data.Models.Sessions.StorageInfo))]
public interface IStorageInfo
{
	/// <summary>
	/// Session id
	/// </summary>
	public Guid StorageId { get; }

	/// <summary>
	/// Session name
	/// </summary>
	public string Name { get; set; }

	/// <summary>
	/// Creation date
	/// </summary>
	public DateTime DateOfCreation { get; set; }

	/// <summary>
	/// Version
	/// </summary>
	public string Version { get; set; }
}
