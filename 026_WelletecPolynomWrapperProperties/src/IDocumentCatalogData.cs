/*
 * Declares a document catalog composed of many capabilities, among them catalog, structure item,
 * table settings, security, formula and concept appointing, and multi-catalog behaviour. Its only
 * own member is StandardReference, a single settable IReferenceData.
 */
namespace Welletec.Polynom.Wrapper.Properties;

using System;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Interfaces;

/// <summary>
/// Public interface for 'IDocumentCatalogData'.
/// </summary>
public interface IDocumentCatalogData : System.IEquatable<Welletec.Polynom.Engine.Common.Interfaces.IIdentificable>, 
Welletec.Polynom.Wrapper.Common.IAbleToHaveIdData, Welletec.Polynom.Wrapper.Common.IBaseCatalogData, 
IStructureItemWithTableSettingsData, Welletec.Polynom.Wrapper.Common.ILocationableObjectData, IAbleToHaveClassIdData, 
IReferenceEntryData, IStructureItemWithSecurityData, IFormulaAppointerData, IConceptAppointerData, IMultiCatalogData, 
ICatalogWithSecurityData, Welletec.Polynom.Wrapper.Common.IAbleToHaveNameData, IOwnerScopeData, IStructureItemData, ICoreObject, 
Welletec.Polynom.Engine.Core.Interfaces.IAccessControlObject
{        
    public IReferenceData StandardReference { get; set; }
}
