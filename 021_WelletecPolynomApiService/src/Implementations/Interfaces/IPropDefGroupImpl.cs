/*
 * Declares the contract for a property definition group: a deletable base group that can nest
 * further property definition groups.
 */
using Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface IPropDefGroupImpl :
		IBaseGroupImpl,
		IDeleteableApiObjectImpl,
		IPropDefGroupOwnerImpl
	{
		IPropDefGroup PropDefGroup { get; }
	}
}
