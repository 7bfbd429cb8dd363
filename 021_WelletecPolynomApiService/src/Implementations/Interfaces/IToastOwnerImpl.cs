/*
 * Extends IObjectImpl with an IToastOwner property; IUserImpl inherits this contract.
 */
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

// ReSharper disable CheckNamespace

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface IToastOwnerImpl:
        IObjectImpl
	{
		IToastOwner ToastOwner { get; }
	}
}
