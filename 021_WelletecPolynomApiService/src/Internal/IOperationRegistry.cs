/*
 * Declares a single factory method that builds a RealAsyncOperationImpl from a
 * Welletec.Polynom.Api.IAsyncOperation.
 */
using Welletec.Polynom.Api.Service.Implementations.Operations;

namespace Welletec.Polynom.Api.Service.Internal
{
	internal interface IOperationRegistry
	{
		RealAsyncOperationImpl CreateRealAsyncOperation(
			Welletec.Polynom.Api.IAsyncOperation asyncOperation);
	}
}
