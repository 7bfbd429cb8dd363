/*
 * Declares the internal contract for a measure unit: it combines the deletable, codeable,
 * renamable, describable and id capabilities and exposes the IMeasureUnit object.
 */
using Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface IMeasureUnitImpl :
		IDeleteableApiObjectImpl,
		ICodeableApiObjectImpl,
		IAbleToHaveChangeableNameImpl,
		IAbleToHaveDescriptionImpl,
		IAbleToHaveIdImpl
	{
		IMeasureUnit MeasureUnit { get; }
	}
}
