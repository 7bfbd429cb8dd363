/*
 * Handles links on behalf of a linkable object: it finds, creates and removes the link that plays
 * a given link-definition end. Lookups search the linkable's LinksIncludingEmptyAndUnordered, and
 * a missing link is created through the links package registry. Stored links are exposed as a
 * collection over the linkable's Data.Links, built on demand and held through a weak reference.
 */
using System;
using System.Linq;

using JetBrains.Annotations;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;


namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links
{
    /// <inheritdoc />
    public class LinkableBehavior : ILinkableBehavior
    {
        #region Implementation of ILinkableBehavior

        private readonly Wrapper.Common.Extensions.Model.Members.IMembersFactory _membersFactory;

        private WeakReference<Wrapper.Common.Extensions.Model.Members.IStoredCollectionMember<ILink>> _linkDataMember;
        /// <inheritdoc />
        public LinkableBehavior(ILinkable linkable, IPropertiesModelRegistry registry)
        {
            _linkableInstance = linkable;
            _registry = registry;
            // The members factory is read once from the common registry here and reused for every
            // access to LinksStored.
            _membersFactory = _registry.CommonModelRegistry.MembersFactory;
        }

        private ILinkable _linkableInstance;
        /// <inheritdoc />
        public IModelCollection<ILink> LinksStored
        {
            get { return _membersFactory.EnsureStoredCollectionMember(ref _linkDataMember, 
                _linkableInstance.Data.Links, _linkableInstance, "LinksStored").Collection; }
        }

        private IPropertiesModelRegistry _registry;
        /// <inheritdoc />
        public ILink EnsureRoleLinkDefEnd([NotNull] ILinkDefinitionEnd obj)
        {
            // Get-or-create: an existing link for this end is returned, and only when none is
            // found does the registry create one for this linkable.
            return GetRoleLinkDefEnd(obj) ?? _registry.LinksPackageRegistry.CreateLink(_linkableInstance, obj);
        }

        /// <inheritdoc />
        public ILink GetRoleLinkDefEnd([NotNull] ILinkDefinitionEnd obj)
        {
            // Compares each link's end with Equals and returns the first match, or null when none
            // matches; if several links share the end, later ones are ignored.
            return _linkableInstance.LinksIncludingEmptyAndUnordered.FirstOrDefault(
                link => Equals(link.LinkDefinitionEnd, obj));
        }

        /// <inheritdoc />
        public bool RemoveRoleLinkDefEnd(ILinkDefinitionEnd obj)
        {
            ILink link = GetRoleLinkDefEnd(obj);
            if (link == null)
                return false;

            // Only the first matching link is deleted; the method returns false without deleting
            // anything when none matches.
            link.Delete();
            return true;
        }

        /// <inheritdoc />
        public ILinkInstance GetLinkInstance(ILinkable otherLinkable, ILinkDefinitionEnd linkDefinitionEnd)
        {
            // The link is looked up on the other linkable, and this linkable then resolves the
            // instance for it. A null result from that lookup ends the call with null.
            var link = otherLinkable.GetLink(linkDefinitionEnd);
            if (link == null)
                return null;
            return _linkableInstance.GetLinkInstance(link);
        }
        #endregion
    }
}
