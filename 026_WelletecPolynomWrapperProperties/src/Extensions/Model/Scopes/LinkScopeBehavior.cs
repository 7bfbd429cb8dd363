/*
 * Exposes a link scope's data-layer collections and role lookups as model objects. Both collection
 * properties hand a weak-reference field to the members factory, together with the matching data
 * collection, the owning scope and a member name, and return the collection of the member it
 * yields. The role methods unwrap the argument to its data object, call the link scope's data, and
 * wrap any returned end scope through the links package factory.
 */
using System;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using Welletec.Polynom.Calc;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes
{
    public class LinkScopeBehavior : PropertyValueOwnersScopeBehavior, ILinkScopeBehavior
    {
        private readonly ILinkScope _linkScope;
        private readonly IPropertiesModelRegistry _registry;
        /// <summary>
        /// Held only weakly, so the garbage collector may reclaim the member between accesses. Each
        /// access passes the field by ref to the factory together with the data collection.
        /// </summary>
        private WeakReference<IStoredCollectionMember<ILinkDefinitionEnd>> _linkDefinitionEndsMember;
        private WeakReference<IStoredCollectionMember<ILinkDefinitionEndScope>> _linkDefinitionEndScopeDataMember;
        private IMembersFactory MembersFactory => _registry.CommonModelRegistry.MembersFactory;

        public LinkScopeBehavior(ILinkScope linkScope, IPropertiesModelRegistry registry) : base(linkScope, registry)
        {
            _linkScope = linkScope;
            _registry  = registry;
        }

        /// <summary>
        /// Passing the field by ref lets EnsureStoredCollectionMember store the member in it or
        /// reuse the one already there. Its Collection is what callers see.
        /// </summary>
        public IModelCollection<ILinkDefinitionEnd> LinkDefinitionEnds => MembersFactory.EnsureStoredCollectionMember<ILinkDefinitionEndData, ILinkDefinitionEnd>(ref _linkDefinitionEndsMember, _linkScope.Data.LinkDefinitionEnds, _linkScope, "LinkDefinitionEnds").Collection;

        /// <summary>
        /// Like LinkDefinitionEnds, this member is owned by the link scope.
        /// </summary>
        public IModelCollection<ILinkDefinitionEndScope> LinkDefinitionEndScopeData => MembersFactory.EnsureStoredCollectionMember<ILinkDefinitionEndScopeData, ILinkDefinitionEndScope>(ref _linkDefinitionEndScopeDataMember, _linkScope.Data.LinkDefinitionEndScopeData, _linkScope, "LinkDefinitionEndScopeData").Collection;

        /// <summary>
        /// A null argument reaches the data layer as null data. The data result is wrapped by the
        /// factory again on every call, so callers should not rely on getting the same wrapper
        /// object twice.
        /// </summary>
        public ILinkDefinitionEndScope EnsureRoleLinkDefinitionEnds(ILinkDefinitionEnd obj) => _registry.LinksPackageRegistry.ModelObjectsFactory.CreateLinkDefinitionEndScope(_linkScope.Data.EnsureRoleLinkDefinitionEnds(obj?.Data));

        /// <summary>
        /// Works like the ensure variant and wraps the result in the same way.
        /// </summary>
        public ILinkDefinitionEndScope GetRoleLinkDefinitionEnds(ILinkDefinitionEnd obj) => _registry.LinksPackageRegistry.ModelObjectsFactory.CreateLinkDefinitionEndScope(_linkScope.Data.GetRoleLinkDefinitionEnds(obj?.Data));

        /// <summary>
        /// The data layer's result is returned unchanged.
        /// </summary>
        public bool RemoveRoleLinkDefinitionEnds(ILinkDefinitionEnd obj) => _linkScope.Data.RemoveRoleLinkDefinitionEnds(obj?.Data);
    }
}
