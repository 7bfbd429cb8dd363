/*
 * Extends IBusinessProcessItemImpl with read-only access to an IUserTask instance.
 */
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

// ReSharper disable CheckNamespace

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface IUserTaskImpl:
		IBusinessProcessItemImpl
	{
		IUserTask UserTask { get; }
	}
}
