/*
 * Declares the internal contract for a multi-catalog, layering security, table settings, formula,
 * concept, class id and reference-entry capabilities on the base catalog contract, and exposes the
 * IMultiCatalog.
 */
using Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface IMultiCatalogImpl :
		IBaseCatalogImpl,
		ICatalogWithSecurityImpl,
		IStructureItemWithTableSettingsImpl,
		IFormulaAppointerImpl,
		IAbleToHaveClassIdImpl,
		IConceptAppointerImpl,
		IReferenceEntryImpl
	{
		IMultiCatalog MultiCatalog { get; }
	}
}
