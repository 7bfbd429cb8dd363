/*
 * Combines the name, business-process item definition and input-command definition contracts, and
 * adds read-only access to an IUserTaskDefinition instance.
 */
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

// ReSharper disable CheckNamespace

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface IUserTaskDefinitionImpl:
		IAbleToHaveNameImpl, IBusinessProcessItemDefinitionImpl, IBusinessProcessItemDefinitionWithInputCommandImpl
	{
		IUserTaskDefinition UserTaskDefinition { get; }
	}
}
