/*
 * Extends IDeleteableApiObjectImpl with read-only access to an IToastMessage instance.
 */
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

// ReSharper disable CheckNamespace

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface IToastMessageImpl:
		IDeleteableApiObjectImpl
	{
		IToastMessage ToastMessage { get; }
	}
}
