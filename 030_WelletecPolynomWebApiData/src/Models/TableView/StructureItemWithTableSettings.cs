/*
 * Attaches a structure item's table settings to whatever per-user override applies.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TableView;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.TableView;

public class StructureItemWithTableSettings : AccessControlObject, IStructureItemWithTableSettings
{
    public IHierarchicalTableSettings TableSettings { get; set; }
    /// <summary>
    /// This flag is stored, not derived, so it is not checked against TableSettingsForCurrentUser,
    /// which stays null until assigned.
    /// </summary>
    public bool TableSettingsAreOverriddenForCurrentUser { get; set; }
    public IIdentifiableObject TableSettingsForCurrentUser { get; set; }
}
