/*
 * Declares the contract for a role: a security access subject that can also be renamed and
 * deleted, and it exposes the IRole.
 */
using Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface IRoleImpl : ISecurityAccessSubjectImpl, IAbleToHaveChangeableNameImpl, IDeleteableApiObjectImpl
	{
		IRole Role { get; }
	}
}
