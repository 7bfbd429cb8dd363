/*
 * Assembles the group contract from sixteen capability contracts and then adds a getter for the
 * wrapper-layer group. These cover security, formula and concept appointing, table settings, class
 * id, icon, link scope, reference entries, property and document ownership, and group ownership.
 */
using System.CodeDom.Compiler;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

internal interface IGroupImpl : IMultiGroupImpl, IReferenceEntryImpl, IConceptAppointerImpl, IDeleteableApiObjectImpl, IGroupWithSecurityImpl, IFormulaAppointerImpl, IStructureItemWithTableSettingsImpl, IAbleToHaveClassIdImpl, IAbleToHaveIconImpl, ILinkScopeImpl, IPropertyOwnerImpl, IPropertyValueOwnerImpl, IDocumentOwnerImpl, IGroupOwnerImpl, IApplicableApiObjectImpl, IStructureItemImpl
{
    IGroup Group { get; }

}
