/*
 * Extends IObjectImpl with read-only access to an ITableRow instance.
 */
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

// ReSharper disable CheckNamespace

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface ITableRowImpl:
        IObjectImpl
	{
		ITableRow TableRow { get; }
	}
}
