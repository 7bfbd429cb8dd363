/*
 * Extends IObjectImpl with read-only access to an ITransaction instance.
 */
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

// ReSharper disable CheckNamespace

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface ITransactionImpl:
		IObjectImpl
	{
		ITransaction Transaction { get; }
	}
}
