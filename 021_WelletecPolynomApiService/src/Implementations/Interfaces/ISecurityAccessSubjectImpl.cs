/*
 * Declares the contract for a security access subject, which is a security element with an id; the
 * role contract builds on it.
 */
using Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface ISecurityAccessSubjectImpl : ISecurityElementImpl, IAbleToHaveIdImpl
	{
		ISecurityAccessSubject SecurityAccessSubject { get; }
	}
}
