/*
 * Presents a model collection of IAppointedFormula items through CollectionImpl, with the owner
 * object and collection identifier given at construction; every behaviour comes from the base
 * class.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Collections;

using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;

internal class AppointedFormulaCollectionImpl : CollectionImpl
{
    public AppointedFormulaCollectionImpl(ObjectManager objectManager, IModelRegistry registry, IObjectImpl ownerImpl, IModelCollection<IAppointedFormula> collection, ApiObjectIdentifier collectionIdentifier) : base(objectManager, registry, ownerImpl, collection, collectionIdentifier)
    {
    }
}
