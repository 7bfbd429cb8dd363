/*
 * Extends IObjectImpl with read-only access to an ITree instance.
 */
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

// ReSharper disable CheckNamespace

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface ITreeImpl:
        IObjectImpl
	{
		ITree Tree { get; }
	}
}
