/*
 * Wraps a link-definition group data object as a node in the catalog tree, holding link
 * definitions and child groups. Child groups and definitions are created through the links package
 * registry, with this group as their owner. Both collections are built on demand by the members
 * factory over Data.Definitions and Data.ChildNodes, and each is held through its own weak
 * reference. ParentGroup is a typed view of the base parent node. A "ParentNode" member change is
 * re-raised as a "ParentGroup" property change, so listeners on the typed property also hear it.
 */
using System;

using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions;
using JetBrains.Annotations;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links
{
    /// <inheritdoc cref="ILinkDefGroup" />
    public class LinkDefGroup : DefinitionGroup,
        ILinkDefGroup, IDeleteable
    {
        private readonly IPropertiesModelRegistry _registry;

        /// <summary>
        /// Each collection has its own weak-reference field, so each keeps a separate member object
        /// that the factory can rebuild.
        /// </summary>
        private System.WeakReference<Welletec.Polynom.Wrapper.Common.Extensions.Model.Members.IStoredCollectionMember<ILinkDefinition>> _linkDefinitionsMember;

        /// <inheritdoc />
        public LinkDefGroup([NotNull] ILinkDefGroupData data,
            [NotNull] IPropertiesModelRegistry registry, [NotNull] Welletec.Polynom.Common.Subscriptions.ISubscriptionsManager subscriptionsManager)
            : base(data, registry, subscriptionsManager)
        {
            _registry = registry;
        }

        /// <summary>
        /// Имя класса данных.
        /// </summary>
        public static new string LocationClassId
        {
            // Static and hidden with new, like the catalog's, so it is resolved by the type named
            // at the call site.
            get { return "LinkDefGroupData"; }
        }
        /// <summary>
        /// Информация класса данных, соответствующих этому экземпляру.
        /// </summary>
        public static new IRunTimeClass LocationDataRunTimeClass
        {
            get { return LinkDefGroupData.RunTimeClass(); }
        }

        /// <inheritdoc />
        public IModelCollection<ILinkDefinition> LinkDefinitions
        {
            // Only definitions placed directly in this group, read from Data.Definitions;
            // subgroups' definitions are not included.
            get { return MembersFactory.EnsureStoredCollectionMember(ref _linkDefinitionsMember,
                Data.Definitions, this, "LinkDefinitions").Collection; }
        }
        
        /// <inheritdoc />
        public override IBaseGroup CreateNode(string name)
        {
            return CreateLinkDefinitionCatalogNode(name);
        }
        /// <inheritdoc />
        public ILinkDefGroup CreateLinkDefinitionCatalogNode(string name)
        {
            return _registry.LinksPackageRegistry.CreateLinkDefinitionCatalogNode(this, name);
        }

        /// <inheritdoc />
        public new ILinkDefGroup ParentGroup
        {
            // A null parent comes back as null; a parent that is not an ILinkDefGroup makes the
            // cast throw InvalidCastException.
            get { return (ILinkDefGroup)base.BaseParentGroup; }
            // Stored through the base property, so the base parent-node logic and its change
            // notifications apply.
            set { base.BaseParentGroup = value; }
        }

        /// <inheritdoc />
        public ILinkDefinition CreateLinkDefinition(Guid id, [CanBeNull] string code = null)
        {
            return _registry.LinksPackageRegistry.CreateLinkDefinition(id, this, code);
        }

        /// <inheritdoc />
        public ILinkDefinition CreateLinkDefinition([CanBeNull] string code = null)
        {
            // Makes a new id and delegates to the id overload, so both paths end in the same
            // registry call.
            return CreateLinkDefinition(Welletec.Polynom.Common.Helpers.CombGuidHelper.NewGuid(), code);
        }

        #region Implementation of IInNeedToCompleteCreate
        
        /// <inheritdoc />
        public void CompleteCreate()
        {
            // Runs the before-hook with the current parent as both old and new value, then the
            // after-hook, in that order. This replays a parent assignment, so parent-set logic
            // runs for a freshly created group without changing its parent.
            this.BeforeSetValueParentNode(ParentGroup, ParentGroup);
            this.AfterSetValueParentNode(ParentGroup);
        }
        #endregion

        #region Implementation of ILinkDefGroupOwner

        /// <inheritdoc />
        public ILinkDefGroup CreateLinkDefinitionCatalogNode(Guid id, string name)
        {
            // Same as the name-only overload, but the caller fixes the new group's id.
            return _registry.LinksPackageRegistry.CreateLinkDefinitionCatalogNode(id, this, name);
        }

        private System.WeakReference<Welletec.Polynom.Wrapper.Common.Extensions.Model.Members.IStoredCollectionMember<ILinkDefGroup>> _linkDefGroupsMember;
        /// <inheritdoc />
        public IModelCollection<ILinkDefGroup> LinkDefGroups
        {
            // Subgroups come from Data.ChildNodes, unlike the catalog, whose groups come from
            // RootNodes.
            get { return MembersFactory.EnsureStoredCollectionMember(ref _linkDefGroupsMember,
                Data.ChildNodes, this, "LinkDefGroups").Collection; }
        }
        #endregion

        #region Overrides of BaseModelObject

        /// <inheritdoc />
        protected override void ProcessMemberChangedEvent(string memberName)
        {
            // The base handler runs first; the extra notification is added after it.
            base.ProcessMemberChangedEvent(memberName);
            // Exact, case-sensitive match on the member name; any other member raises only the
            // base notification.
            if (memberName == "ParentNode")
                OnPropertyChanged("ParentGroup");
        }
        #endregion

        #region Implementation of IDeleteable

        /// <summary>
        /// Explicit interface implementation, so this is reached only through an IDeleteable
        /// reference, and it forwards to base.Delete.
        /// </summary>
        void IDeleteable.Delete()
        {
            base.Delete();
        }

        #endregion
    }
}
