/*
 * Declares the contract that exposes an IProperty on top of the shared object contract used by the
 * API implementations.
 */
using Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface IPropertyImpl : IObjectImpl
	{
		IProperty Property { get; }
	}
}
