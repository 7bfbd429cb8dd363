/*
 * Gathers twelve Impl contracts, covering deletion, properties and their values, identifiers,
 * group membership, serial numbers, naming, description, favorites, recents and element factory
 * location, and exposes the IViewpoint instance.
 */
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

// ReSharper disable CheckNamespace

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface IViewpointImpl:
		IDeleteableApiObjectImpl, IPropertyOwnerImpl, IPropertyValueOwnerImpl, IAbleToHaveIdImpl,
		IBaseGroupMemberImpl, ISerialNumberOwnerImpl, IAbleToHaveUniqueIdImpl,
		IAbleToHaveChangeableNameImpl, IAbleToHaveDescriptionImpl, IAbleToBeFavoriteImpl,
		IAbleToHaveElementFactoryLocationImpl, IAbleToBeRecentImpl
    {
		IViewpoint Viewpoint { get; }
    }
}
