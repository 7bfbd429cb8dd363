/*
 * Combines security-subject, description, code, external and internal identifier, deletion and
 * toast-owner contracts, and exposes the IUser instance.
 */
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

// ReSharper disable CheckNamespace

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface IUserImpl:
		ISecurityAccessSubjectImpl,
		IAbleToHaveDescriptionImpl,
		ICodeableApiObjectImpl,
		IAbleToHaveExternalIdImpl,
		IAbleToHaveIdImpl,
		IDeleteableApiObjectImpl,
		IToastOwnerImpl
	{
		IUser User { get; }
	}
}
