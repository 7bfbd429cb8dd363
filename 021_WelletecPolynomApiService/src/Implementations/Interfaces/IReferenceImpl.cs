/*
 * Declares the internal contract for a reference: a deletable, locatable structure item and
 * property owner scope that can be renamed, described and given an icon, and it exposes the
 * IReference.
 */
using Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface IReferenceImpl :
		IDeleteableApiObjectImpl,
		IPropertyOwnerScopeImpl,
		ILocateableApiObjectImpl,
		IAbleToHaveChangeableNameImpl,
		IAbleToHaveIconImpl,
		IAbleToHaveDescriptionImpl,
		IStructureItemImpl
	{
		IReference Reference { get; }
	}
}
