using Welletec.Polynom.Web.Api.Data.Interfaces.Models.RestrictedLists;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;

/// <summary>
/// Links a user to one restricted list. IsEnabled switches it independently of the RestrictedList
/// reference. Only UserOptionsForRestrictedList is registered.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Data.Models.Security.UserOptionsForRestrictedList))]
public interface IUserOptionsForRestrictedList : IAccessControlObject
{
	/// <summary>
	/// Whether the restrict list is enabled for the user
	/// </summary>
	bool IsEnabled { get; set; }
	
	/// <summary>
	/// Restrict list
	/// </summary>
	IRestrictedList RestrictedList { get; set; }
}
