/*
 * Declares the contract for an item held in a multi-catalog that can be linked, own properties and
 * own property values.
 */
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface IMultiCatalogedItemImpl : ILinkableImpl, IPropertyOwnerImpl, IPropertyValueOwnerImpl
	{
		IMultiCatalogedItem MultiCatalogedItem { get; }
	}
}
