/*
 * Wraps a link-definition catalog data object as the root of a tree of link-definition groups. New
 * groups are made by the links package registry, with this catalog passed as their owner. The root
 * groups are exposed as a collection over Data.RootNodes, built by the members factory and held
 * through a weak reference. CompleteCreate gives the data a localized name once the object has
 * been created. Where the catalog can be shown is described by a separate info object, built anew
 * on each read.
 */
using System;

using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions;
using JetBrains.Annotations;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links
{
    /// <inheritdoc cref="ILinkDefCatalog" />
    public class LinkDefCatalog : DefinitionCatalog, ILinkDefCatalog
    {
        /// <summary>
        /// Kept because node creation needs its LinksPackageRegistry; the base constructor also
        /// receives the same registry.
        /// </summary>
        private readonly IPropertiesModelRegistry _registry;

        /// <inheritdoc />
        public LinkDefCatalog([NotNull] ILinkDefCatalogData data,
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
            // Static and declared with new, so the base member is hidden rather than overridden,
            // and which one is used depends on the type named at the call site.
            get { return "LinkDefCatalogData"; }
        }
        /// <summary>
        /// Информация класса данных, соответствующих этому экземпляру.
        /// </summary>
        public static new IRunTimeClass LocationDataRunTimeClass
        {
            get { return LinkDefCatalogData.RunTimeClass(); }
        }

        /// <inheritdoc />
        public new ILinkDefCatalogData Data
        {
            // The cast relies on base.Data being the data passed to the constructor, whose
            // parameter is typed ILinkDefCatalogData.
            get { return (ILinkDefCatalogData)base.Data; }
        }

        /// <inheritdoc />
        public override Wrapper.Common.Extensions.Model.BOSimpleProvider.LocationableObjectInfo LocationableObjectInfo
        {
            get
            {
                // A new info object is made on every read, so two reads never return the same
                // reference.
                return new LinkDefCatalogLocationableObjectInfo(this);
            }
        }

        /// <inheritdoc />
        public override IBaseGroup CreateNode(string name)
        {
            // Routes the untyped base-class call to the typed overload, so callers through
            // IBaseGroup also get an ILinkDefGroup owned by this catalog.
            return CreateLinkDefinitionCatalogNode(name);
        }

        /// <inheritdoc />
        public ILinkDefGroup CreateLinkDefinitionCatalogNode(string name)
        {
            return _registry.LinksPackageRegistry.CreateLinkDefinitionCatalogNode(this, name);
        }

        /// <inheritdoc />
        public ILinkDefGroup CreateLinkDefinitionCatalogNode(Guid id, string name)
        {
            // Same as the name-only overload, but the caller fixes the new group's id.
            return _registry.LinksPackageRegistry.CreateLinkDefinitionCatalogNode(id, this, name);
        }

        #region Implementation of ILinkDefGroupOwner

        /// <summary>
        /// Passed by ref to the members factory, which can fill or refresh it when the weakly held
        /// member is missing.
        /// </summary>
        private System.WeakReference<Welletec.Polynom.Wrapper.Common.Extensions.Model.Members.IStoredCollectionMember<ILinkDefGroup>> _linkDefGroupsMember;
        /// <inheritdoc />
        public IModelCollection<ILinkDefGroup> LinkDefGroups
        {
            // The catalog's top-level groups come from Data.RootNodes, while a group's own
            // subgroups come from its ChildNodes.
            get { return MembersFactory.EnsureStoredCollectionMember(ref _linkDefGroupsMember,
                Data.RootNodes, this, "LinkDefGroups").Collection; }
        }

        #endregion

        #region Implementation of IInNeedToCompleteCreate

        /// <inheritdoc />
        public void CompleteCreate()
        {
            // Overwrites any name already on the data, so calling this again resets a renamed
            // catalog.
            Data.Name = StringResources.LinkCatalog;
        }

        #endregion
    }
}
