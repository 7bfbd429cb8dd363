/*
 * Declares the internal contract for a multi-group: a base group that also carries reference,
 * concept, formula, security, table settings, class id, icon and delete capabilities, and exposes
 * the IMultiGroup.
 */
using Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface IMultiGroupImpl :
		IBaseGroupImpl,
		IReferenceEntryImpl,
		IConceptAppointerImpl,
		IDeleteableApiObjectImpl,
		IGroupWithSecurityImpl,
		IFormulaAppointerImpl,
		IStructureItemWithTableSettingsImpl, 
		IAbleToHaveClassIdImpl,
		IAbleToHaveIconImpl
	{
		IMultiGroup MultiGroup { get; }
	}
}
