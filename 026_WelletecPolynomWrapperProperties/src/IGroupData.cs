/*
 * Declares group data by aggregating many role contracts, among them scope, security,
 * property-value, document-owner, structure-item, multi-group, concept and formula appointer, and
 * icon, while adding only a settable element factory reference.
 */
using Welletec.Polynom.Wrapper.Common;

namespace Welletec.Polynom.Wrapper.Properties
{
    public interface IGroupData : IScopeData, IStructureItemWithSecurityData, IOwnerScopeData, IPropertyValueOwnerData, ICustomPropertyValueOwnerData, IAbleToHaveIdData, IReferenceEntryData, ILocationableObjectData, IDocumentOwnerData, IGroupWithSecurityData, IStructureItemWithTableSettingsData, IApplicableApiObjectData, IAbleToHaveClassIdData, IPropertyOwnerData, IStructureItemData, IMultiGroupData, IConceptAppointerData, IFormulaAppointerData, IAbleToHaveIconData
    {
        IElementFactoryData ElementFactory {get; set;}
    }
}
