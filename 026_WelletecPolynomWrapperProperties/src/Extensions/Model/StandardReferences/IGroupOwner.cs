/*
 * Declares the shared role of anything that owns groups. ICatalog and IGroup both implement it, so
 * code can read the Groups collection without knowing which kind of owner it holds.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences
{
    public interface IGroupOwner : Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization.IBaseGroupOwner, Welletec.Polynom.Wrapper.Common.Extensions.Model.IModelObject
    {
        IModelCollection<Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IGroup> Groups { get; }
    }
}
