using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Sso;

/// <summary>
/// Credentials for calling a web service. UserName and Password apply alongside the
/// IntegratedSecurity flag.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Data.Models.Sso.WebServiceConfiguration))]
public interface IWebServiceConfiguration
{
	/// <summary>
	/// Integrated security usage
	/// </summary>
	bool IntegratedSecurity { get; set; }

	/// <summary>
	/// User name
	/// </summary>
	string UserName { get; set; }

	/// <summary>
	/// Password
	/// </summary>
	string Password { get; set; }
}
