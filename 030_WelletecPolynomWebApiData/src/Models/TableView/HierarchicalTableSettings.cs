/*
 * Holds table column settings for a classifiable object, along with flags for override and
 * inheritance and the measure entities and units the columns use.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TableView;
using Welletec.Polynom.Web.Api.Data.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.TableView;

public class HierarchicalTableSettings : AccessControlObject, IHierarchicalTableSettings
{
    public bool IsOverridden { get; set; }
    /// <summary>
    /// IsOverridden, Inherit and InheritedFrom are stored separately; nothing here keeps them
    /// consistent, and InheritedFrom stays null until assigned.
    /// </summary>
    public bool Inherit { get; set; }
    public IClassifiableObject InheritedFrom { get; set; }
    /// <summary>
    /// Both measure collections and the column list start as empty instances, so callers can fill
    /// them without null checks.
    /// </summary>
    public IAbleMeasureEntities MeasureEntities { get; set; } = new AbleMeasureEntities();
    public IAbleMeasureUnits MeasureUnits { get; set; } = new AbleMeasureUnits();
    public List<ITableColumnDefinition> TableColumnDefinitions { get; set; } = [];
}
