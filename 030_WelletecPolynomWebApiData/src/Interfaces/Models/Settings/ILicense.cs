using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Settings;

/// <summary>
/// Licence entry with a text Info and a release flag. Only License is registered; other
/// implementations serialize with just these members.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Data.Models.Settings.License))]
public interface ILicense : IHaveDescription, IAccessControlObject
{
	/// <summary>
	/// License info
	/// </summary>
	string Info { get; set; }

	/// <summary>
	/// Whether the license can be released
	/// </summary>
	bool CanReleased { get; set; }
}
