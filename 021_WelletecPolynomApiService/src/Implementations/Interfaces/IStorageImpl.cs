/*
 * Declares the contract for a storage that carries an id, exposing the IStorage.
 */
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface IStorageImpl : IAbleToHaveIdImpl
	{
		IStorage Storage { get; }
	}
}
