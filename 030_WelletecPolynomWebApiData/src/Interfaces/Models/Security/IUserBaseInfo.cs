using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;

/// <summary>
/// Lightweight user shape for lists. It carries no photo data, only the HasPhoto flag.
/// Implementations other than UserBaseInfo serialize with just these members.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Data.Models.Security.UserBaseInfo))]
public interface IUserBaseInfo : IHaveId, IAccessControlObject
{
	/// <summary>
	/// User full name
	/// </summary>
	string FullName { get; set; }

	/// <summary>
	/// User login
	/// </summary>
	string Login { get; set; }

	/// <summary>
	/// Reference administrator
	/// </summary>
	bool IsAdministrator { get; set; }

	/// <summary>
	/// Has photo
	/// </summary>
	bool HasPhoto { get; set; }
}
