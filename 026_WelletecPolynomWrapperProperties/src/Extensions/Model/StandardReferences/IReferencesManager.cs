/*
 * Declares the model object holding the Instances collection of references. The registry exposes
 * one through its ReferencesManager property, and each IReference has a settable link to a
 * manager.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences
{
    public interface IReferencesManager : IModelObject
    {
        Welletec.Polynom.Wrapper.Properties.IReferencesManagerData Data { get; }
        IModelCollection<Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IReference> Instances { get; }
    }
}
