/*
 * Extends IObjectImpl with read-only access to an IUserOptions instance.
 */
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

// ReSharper disable CheckNamespace

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface IUserOptionsImpl:
        IObjectImpl
	{
		IUserOptions UserOptions { get; }
	}
}
