/*
 * Declares the root object that the standards registry exposes as AllStandardReferences. It has
 * its backing data record and an ordered collection of IReference objects, the same element type
 * as the registry's AllStandardReferencesCollection and the manager's Instances. Among its roles
 * are owner scope, property-owner scope and structure item.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences
{
    public interface IAllStandardReferences : Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider.ILocateableApiObject, Welletec.Polynom.Wrapper.Common.Extensions.Model.IAbleToHaveId, IModelObject, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes.IOwnerScope, Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation.IAbleToHaveName, IInNeedToCompleteCreate, IStructureItem, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes.IPropertyOwnerScope
    {
        Welletec.Polynom.Wrapper.Properties.IAllStandardReferencesData Data { get; }
        IModelCollection<Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IReference> AllStandardReferencesOrderedCollection { get; }
    }
}
