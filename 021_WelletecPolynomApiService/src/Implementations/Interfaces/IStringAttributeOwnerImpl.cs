/*
 * Declares the contract for objects that own string attributes; the owner type comes from the
 * common string attributes model namespace.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model.StringAttributes;
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface IStringAttributeOwnerImpl : IObjectImpl
	{
		IStringAttributeOwner StringAttributeOwner { get; }
	}
}
