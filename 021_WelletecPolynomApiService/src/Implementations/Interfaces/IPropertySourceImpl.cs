/*
 * Declares the contract for a property source that carries an id and an absolute code, exposing
 * the IPropertySource.
 */
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface IPropertySourceImpl : IAbsoluteCodeableApiObjectImpl, IAbleToHaveIdImpl
	{
		IPropertySource PropertySource { get; }
	}
}
