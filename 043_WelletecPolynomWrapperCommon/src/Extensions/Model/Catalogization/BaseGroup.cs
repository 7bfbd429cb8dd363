using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization
{
    /// <summary>
    /// Base of catalog groups: wraps <see cref="IBaseGroupData"/>, keeps the parent/catalog links and the
    /// all-parents/all-children hierarchy, moves and copies groups. Derived groups create their own nodes.
    /// </summary>
    public abstract class BaseGroup : ModelObject, IBaseGroup
    {
        private readonly ICommonModelRegistry _registry;
        private WeakReference<Members.IStoredCollectionMember<IBaseGroup>> _childNodesMember;
        private WeakReference<Members.IStoredCollectionMember<IBaseGroup>> _allParentNodesMember;
        private WeakReference<Members.IStoredCollectionMember<IBaseGroup>> _allChildNodesMember;

        protected BaseGroup(IBaseGroupData data, ICommonModelRegistry registry, ISubscriptionsManager subscriptionsManager)
            : base(data, subscriptionsManager, registry)
        {
            _registry = registry;
        }

        public new IBaseGroupData Data => (IBaseGroupData)base.Data;

        public Guid Id => Data.Id;

        public string Name
        {
            get => Data.Name;
            set
            {
                Data.Name = value;
                AfterSetNameAttribute(value);
            }
        }

        public string Description
        {
            get => Data.Description;
            set
            {
                Data.Description = value;
                AfterSetDescriptionAttribute(value);
            }
        }

        /// <summary>
        /// The catalog: a root group holds it itself, a nested group takes its parent's.
        /// </summary>
        public IBaseCatalog BaseCatalog
        {
            get => Data.Catalog != null ? _registry.GetCatalog(Data.Catalog) : BaseParentGroup?.BaseCatalog;
            set => Data.Catalog = value?.Data;
        }

        public IBaseGroup BaseParentGroup
        {
            get => Data.ParentNode == null ? null : _registry.GetCatalogNode(Data.ParentNode);
            set
            {
                var newValue = BeforeSetValueParentNode(BaseParentGroup, value);
                Data.ParentNode = newValue?.Data;
                AfterSetValueParentNode(newValue);
            }
        }

        public IBaseCatalog WhereRootNode
        {
            get => Data.WhereRootNode == null ? null : _registry.GetCatalog(Data.WhereRootNode);
            set
            {
                var newValue = BeforeSetValueWhereRootNode(WhereRootNode, value);
                Data.WhereRootNode = newValue?.Data;
                AfterSetValueWhereRootNode(newValue);
            }
        }

        public IModelCollection<IBaseGroup> ChildNodes =>
            MembersFactory.EnsureStoredCollectionMember<IBaseGroupData, IBaseGroup>(ref _childNodesMember, Data.ChildNodes, this, nameof(ChildNodes)).Collection;

        public IModelCollection<IBaseGroup> AllParentNodes =>
            MembersFactory.EnsureStoredCollectionMember<IBaseGroupData, IBaseGroup>(ref _allParentNodesMember, Data.AllParentNodes, this, nameof(AllParentNodes)).Collection;

        public IModelCollection<IBaseGroup> AllChildNodes =>
            MembersFactory.EnsureStoredCollectionMember<IBaseGroupData, IBaseGroup>(ref _allChildNodesMember, Data.AllChildNodes, this, nameof(AllChildNodes)).Collection;

        /// <summary>
        /// The path in the hierarchy as the API's IBaseGroup.GetPath gives it: the catalog, the parent
        /// groups from the root down, then this group.
        /// </summary>
        public virtual IReadOnlyList<object> GetPath()
        {
            var path = BaseParentGroup is BaseGroup parent ? parent.GetPath().ToList() : new List<object> { BaseCatalog };
            path.Add(this);
            return path;
        }

        /// <summary>
        /// Called once a new group is created: sets its name and enters it in its parents' hierarchy.
        /// </summary>
        public virtual void Init(string name)
        {
            Name = name;
            BaseParentGroup?.IncludeNewChildInAllChildNodesThroughoutHierarchy(this);
        }

        public void IncludeNewChildInAllChildNodesThroughoutHierarchy(IBaseGroup childNode)
        {
            Data.EnsureRoleAllChildNodes(childNode.Data);
            BaseParentGroup?.IncludeNewChildInAllChildNodesThroughoutHierarchy(childNode);
        }

        public void ExcludeOldChildFromAllChildNodesThroughoutHierarchy(IBaseGroup childNode)
        {
            Data.RemoveRoleAllChildNodes(childNode.Data);
            BaseParentGroup?.ExcludeOldChildFromAllChildNodesThroughoutHierarchy(childNode);
        }

        /// <summary>
        /// A group can't be moved under itself or one of its own children.
        /// </summary>
        public virtual bool CanMoveTo(IBaseGroup parentNode)
        {
            return !ReferenceEquals(parentNode, this) && (parentNode == null || !AllChildNodes.Contains(parentNode));
        }

        public virtual bool MoveTo(IBaseGroup parentNode)
        {
            if (!CanMoveTo(parentNode))
                return false;

            var movedNodes = AllChildNodes.Append(this).ToList();
            var oldParent = BaseParentGroup;
            if (oldParent != null)
                foreach (var node in movedNodes)
                    oldParent.ExcludeOldChildFromAllChildNodesThroughoutHierarchy(node);

            if (parentNode != null)
            {
                WhereRootNode = null;
                BaseCatalog = null;
            }
            BaseParentGroup = parentNode;

            if (parentNode != null)
                foreach (var node in movedNodes)
                    parentNode.IncludeNewChildInAllChildNodesThroughoutHierarchy(node);
            return true;
        }

        public abstract IBaseGroup CreateNode(string name);

        public IBaseGroup CopyTo(IBaseGroup parentNode, string nameOfTheCopy, ClassificationCopyingOptions options, ICheckProtectionCallback checkProtectionCallback)
            => CopyInto(parentNode.CreateNode(nameOfTheCopy), options, null, checkProtectionCallback);

        public IBaseGroup CopyTo(IBaseCatalog baseCatalog, string nameOfTheCopy, ClassificationCopyingOptions options, ICheckProtectionCallback checkProtectionCallback)
            => CopyInto(baseCatalog.CreateNode(nameOfTheCopy), options, null, checkProtectionCallback);

        public IBaseGroup CopyTo(IBaseGroup parentNode, ClassificationCopyingOptions options, IBaseGroup rootOfTheStructureCopy, ICheckProtectionCallback checkProtectionCallback)
            => CopyInto(parentNode.CreateNode(Name), options, rootOfTheStructureCopy, checkProtectionCallback);

        public IBaseGroup CopyTo(IBaseCatalog baseCatalog, ClassificationCopyingOptions options, IBaseGroup rootOfTheStructureCopy, ICheckProtectionCallback checkProtectionCallback)
            => CopyInto(baseCatalog.CreateNode(Name), options, rootOfTheStructureCopy, checkProtectionCallback);

        /// <summary>
        /// Fills a new copy and, with <see cref="ClassificationCopyingOptions.Structure"/>, copies the child
        /// groups under it; the copy itself (when made inside this structure) is not copied again.
        /// </summary>
        private IBaseGroup CopyInto(IBaseGroup copy, ClassificationCopyingOptions options, IBaseGroup rootOfTheStructureCopy, ICheckProtectionCallback checkProtectionCallback)
        {
            rootOfTheStructureCopy ??= copy;
            CopyDataToCopiedCatalogNode(copy, options, checkProtectionCallback);
            if (options.HasFlag(ClassificationCopyingOptions.Structure))
                foreach (var child in ChildNodes.ToList())
                    if (!ReferenceEquals(child, rootOfTheStructureCopy))
                        child.CopyTo(copy, options, rootOfTheStructureCopy, checkProtectionCallback);
            return copy;
        }

        protected virtual void CopyDataToCopiedCatalogNode(IBaseGroup copyOfTheBaseGroup, ClassificationCopyingOptions options, ICheckProtectionCallback checkProtectionCallback)
        {
            copyOfTheBaseGroup.Description = Description;
        }

        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);
            switch (memberName)
            {
                case nameof(Name):
                    OnPropertyChanged(nameof(Name));
                    break;
                case nameof(Description):
                    OnPropertyChanged(nameof(Description));
                    break;
            }
        }

        protected virtual IBaseGroup BeforeSetValueParentNode(IBaseGroup oldValue, IBaseGroup value) => value;

        protected virtual void AfterSetValueParentNode(IBaseGroup value) => OnPropertyChanged(nameof(BaseParentGroup));

        protected virtual IBaseCatalog BeforeSetValueWhereRootNode(IBaseCatalog oldValue, IBaseCatalog value) => value;

        protected virtual void AfterSetValueWhereRootNode(IBaseCatalog value) => OnPropertyChanged(nameof(WhereRootNode));

        /// <summary>
        /// Writes the stored name (description) only, without the after-set hooks; used when the change comes
        /// from the property that mirrors it.
        /// </summary>
        protected void SetNameDirectly(string value) => Data.Name = value;

        protected void SetDescriptionDirectly(string value) => Data.Description = value;

        protected virtual void AfterSetNameAttribute(string value)
        {
        }

        protected virtual void AfterSetDescriptionAttribute(string value)
        {
        }

        /// <summary>
        /// Deletes the child groups, leaves the parents' hierarchy and deletes the stored group.
        /// </summary>
        public virtual void Delete()
        {
            foreach (var child in ChildNodes.OfType<BaseGroup>().ToList())
                child.Delete();
            BaseParentGroup?.ExcludeOldChildFromAllChildNodesThroughoutHierarchy(this);
            base.Data.PrivateDelete();
        }
    }
}
