/*
 * Makes a model collection of IAppointedConcept items available through CollectionImpl; the
 * constructor only hands its arguments, including the owner and the collection identifier, on to
 * the base class.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Collections;

using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing;

internal class AppointedConceptCollectionImpl : CollectionImpl
{
    public AppointedConceptCollectionImpl(ObjectManager objectManager, IModelRegistry registry, IObjectImpl ownerImpl, IModelCollection<IAppointedConcept> collection, ApiObjectIdentifier collectionIdentifier) : base(objectManager, registry, ownerImpl, collection, collectionIdentifier)
    {
    }
}
