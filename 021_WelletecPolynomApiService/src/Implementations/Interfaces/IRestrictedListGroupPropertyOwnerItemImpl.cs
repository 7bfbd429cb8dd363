/*
 * Declares the contract that exposes an IRestrictedListGroupPropertyOwnerItem on top of the shared
 * object contract used here.
 */
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface IRestrictedListGroupPropertyOwnerItemImpl : IObjectImpl
	{
		IRestrictedListGroupPropertyOwnerItem RestrictedListGroupPropertyOwnerItem { get; }
	}
}
