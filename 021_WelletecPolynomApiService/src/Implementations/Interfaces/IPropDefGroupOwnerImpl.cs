/*
 * Narrows the base group owner contract to owners of property definition groups and exposes the
 * IPropDefGroupOwner.
 */
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface IPropDefGroupOwnerImpl : IBaseGroupOwnerImpl
	{
		IPropDefGroupOwner PropDefGroupOwner { get; }
	}
}
