/*
 * Wraps reference manager data as a model object whose main content is the Instances collection of
 * references. That collection is obtained from the common members factory and held only through a
 * weak reference, so the wrapper can be reclaimed when nothing else holds it.
 */
using System;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences
{
    public class ReferencesManager : ModelObject, IReferencesManager
    {
        private readonly IMembersFactory _collectionWrappersFactory;
        /// <summary>
        /// This is held through a WeakReference, so the garbage collector may reclaim the
        /// collection member once no other code holds it.
        /// </summary>
        private WeakReference<IStoredCollectionMember<IReference>> _instancesMember;

        public ReferencesManager(IReferencesManagerData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager)
            : base(data, subscriptionsManager, registry)
        {
            _collectionWrappersFactory = registry.CommonModelRegistry.MembersFactory;
        }

        public IReferencesManagerData Data => (IReferencesManagerData)base.Data;

        /// <summary>
        /// The field is passed by ref so the factory can assign it. The member name lets the
        /// factory tie the collection to this object's Instances member.
        /// </summary>
        public IModelCollection<IReference> Instances => _collectionWrappersFactory.EnsureStoredCollectionMember(ref _instancesMember, Data.Instances, this, nameof(Instances)).Collection;
    }
}
