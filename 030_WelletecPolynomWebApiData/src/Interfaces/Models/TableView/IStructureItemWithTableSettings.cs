using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.TableView;

/// <summary>
/// Pairs the shared table settings with a per-user override. TableSettingsForCurrentUser is only an
/// identity reference, and the flag says whether it applies.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Data.Models.TableView.StructureItemWithTableSettings))]
public interface IStructureItemWithTableSettings : IAccessControlObject
{
	/// <summary>
	/// Table settings for all users
	/// </summary>
	public IHierarchicalTableSettings TableSettings { get; set; }
	
	/// <summary>
	/// Whether table settings for all users is overridden for the current user
	/// </summary>
	public bool TableSettingsAreOverriddenForCurrentUser { get; set; }

	/// <summary>
	/// Table settings for the current user
	/// </summary>
	public IIdentifiableObject TableSettingsForCurrentUser { get; set; }
}
