using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization
{
    /// <summary>
    /// Base of catalogs: wraps <see cref="IBaseCatalogData"/> and its root groups. Derived catalogs create their own nodes.
    /// </summary>
    public abstract class BaseCatalog : ModelObject, IBaseCatalog
    {
        private WeakReference<Members.IStoredCollectionMember<IBaseGroup>> _rootNodesMember;

        protected BaseCatalog(IBaseCatalogData data, ICommonModelRegistry registry, ISubscriptionsManager subscriptionsManager)
            : base(data, subscriptionsManager, registry)
        {
        }

        public new IBaseCatalogData Data => (IBaseCatalogData)base.Data;

        public Guid Id => Data.Id;

        public string Name
        {
            get => Data.Name;
            set => Data.Name = value;
        }

        public IModelCollection<IBaseGroup> RootNodes =>
            MembersFactory.EnsureStoredCollectionMember<IBaseGroupData, IBaseGroup>(ref _rootNodesMember, Data.RootNodes, this, nameof(RootNodes)).Collection;

        public abstract IBaseGroup CreateNode(string name);

        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);
            if (memberName == nameof(Name))
                OnPropertyChanged(nameof(Name));
        }

        /// <summary>
        /// Deletes the root groups (with their children) and then the stored catalog.
        /// </summary>
        public virtual void Delete()
        {
            foreach (var node in RootNodes.OfType<BaseGroup>().ToList())
                node.Delete();
            base.Data.PrivateDelete();
        }
    }
}
