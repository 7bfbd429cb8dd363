/*
 * Extends the department owner contract with access to the ISecurityManager.
 */
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface ISecurityManagerImpl : IDepartmentOwnerImpl
	{
		ISecurityManager SecurityManager { get; }
	}
}
