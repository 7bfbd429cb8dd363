/*
 * Declares the internal contract for a position: a security element that can also be described,
 * coded, renamed, deleted and identified by internal and external id, and it exposes the
 * IPosition.
 */
using Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface IPositionImpl :
		ISecurityElementImpl,
		IAbleToHaveDescriptionImpl,
		ICodeableApiObjectImpl,
		IAbleToHaveExternalIdImpl,
		IAbleToHaveChangeableNameImpl,
		IDeleteableApiObjectImpl,
		IAbleToHaveIdImpl
	{
		IPosition Position { get; }
	}
}
