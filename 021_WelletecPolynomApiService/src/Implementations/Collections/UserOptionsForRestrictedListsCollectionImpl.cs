/*
 * Wraps a model collection of per-user options for restricted lists as an API collection owned by
 * ownerImpl, passing every argument unchanged to CollectionImpl.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Collections;

using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Security;

internal class UserOptionsForRestrictedListsCollectionImpl(ObjectManager objectManager, IModelRegistry registry, IObjectImpl ownerImpl, IModelCollection<IUserOptionsForRestrictedList> collection, ApiObjectIdentifier collectionIdentifier)
    : CollectionImpl(objectManager, registry, ownerImpl, collection, collectionIdentifier)
{
}
