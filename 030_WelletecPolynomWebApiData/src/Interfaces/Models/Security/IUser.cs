using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;

/// <summary>
/// Registered with User only, and unregistered implementations fall back to these members. Photo is
/// ignored, so the Base64 image never appears in the serialized user.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Data.Models.Security.User))]
public interface IUser : ISecurityAccessSubject
{
	/// <summary>
	/// User first name
	/// </summary>
	string FirstName { get; set; }

	/// <summary>
	/// User middle name
	/// </summary>
	string Patronymic { get; set; }

	/// <summary>
	/// User last name
	/// </summary>
	string LastName { get; set; }

	/// <summary>
	/// Is the user a reference administrator
	/// </summary>
	bool IsAdministrator { get; set; }
	
	/// <summary>
	/// User e-mail
	/// </summary>
	string Email { get; set; }

	/// <summary>
	/// User full name
	/// </summary>
	string FullName { get; set; }

	/// <summary>
	/// Instant messaging
	/// </summary>
	string Im { get; set; }

	/// <summary>
	/// User login
	/// </summary>
	string Login { get; set; }

	/// <summary>
	/// User phone
	/// </summary>
	string Phone { get; set; }

	/// <summary>
	/// User photo in Base64 format
	/// </summary>
	[JsonIgnore]
	string Photo { get; set; }

	/// <summary>
	/// Has photo
	/// </summary>
	bool HasPhoto { get; set; }

	/// <summary>
	/// Extra info
	/// </summary>
	string AdditionalInfo { get; set; }

	/// <summary>
	/// User Website
	/// </summary>
	string Web { get; set; }

	/// <summary>
	/// Roles
	/// </summary>
	List<IRole> Roles { get; set; }

	/// <summary>
	/// Positions
	/// </summary>
	List<IPosition> Positions { get; set; }
}
