/*
 * Creates, looks up and wraps link-model objects on top of data objects held by the core object
 * manager: link definitions and their ends, catalog nodes and catalogs, links and link instances.
 * Each Create method fills a dictionary of initial property values, has the object manager create
 * the data object, and hands it to ModelObjectsFactory to get the wrapper. Get methods either wrap
 * a given data object or resolve an id through the base class. Catalog-node creation and code
 * lookups go through _propertiesModelRegistry, which only Init sets, so Init must run before those
 * calls.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Welletec.Polynom.Engine.Core.Entity;
    using Welletec.Polynom.Engine.Core.Interfaces;
    using Welletec.Polynom.Engine.Extensions;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.StringAttributes;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Deployment;

    /// <summary>
    /// Представляет регистратор пакета Links <see cref="ILinksPackageFactory"/>.
    /// </summary>
    public class LinksPackageRegistry : ModelRegistry, ILinksPackageRegistry
    {
        /// <summary>
        /// Assigned only in Init and null until then, so creating catalog nodes or looking a
        /// definition up by code or absolute code throws NullReferenceException if Init has not
        /// been called.
        /// </summary>
        private IPropertiesModelRegistry _propertiesModelRegistry;

        /// <summary>
        /// Used only by AllLinkDefinitions, which builds or reuses the collection member cached in
        /// _allLinkDefinitionsMember.
        /// </summary>
        private readonly IMembersFactory _collectionWrappersFactory;

        /// <summary>
        /// Добавляет кастомный атрибут для того, чтобы записать в него ссылку на код в случае его перезаписи.
        /// </summary>
        public const string LinkDefinitionCodeAttribute = "LinkDefinition.Code";

        #region Constructors

        /// <summary>
        /// Кэш члена коллекции всех определений связей.
        /// </summary>
        private System.WeakReference<IStoredCollectionMember<ILinkDefinition>> _allLinkDefinitionsMember;

        /// <summary>
        /// Возвращает или задает экземпляр <see cref="ILinksPackageFactory"/>.
        /// </summary>
        public ILinksPackageFactory ModelObjectsFactory { get; }

        /// <summary>
        /// Инициализирует новый экземпляр <see cref="LinksPackageRegistry"/>.
        /// </summary>
        /// <param name="modelObjectsFactory">Экземпляр <see cref="ILinksPackageFactory"/>.</param>
        /// <param name="collectionWrappersFactory">Экземпляр <see cref="IMembersFactory"/>.</param>
        /// <param name="objectManager">Экземпляр <see cref="ICoreObjectManager"/>.</param>
        public LinksPackageRegistry(
            ILinksPackageFactory modelObjectsFactory,
            IMembersFactory collectionWrappersFactory,
            ICoreObjectManager objectManager)
            : base(modelObjectsFactory, objectManager)
        {
            _collectionWrappersFactory = collectionWrappersFactory;
            // The same factory also goes to the base constructor; this property keeps it typed as
            // ILinksPackageFactory so the link-specific creation methods can be called.
            this.ModelObjectsFactory = modelObjectsFactory;
        }
        #endregion

        #region ILinksPackageRegistry Members


        /// <inheritdoc/>
        public IModelCollection<ILinkDefinition> AllLinkDefinitions => this._collectionWrappersFactory.EnsureStoredCollectionMember(
                ref this._allLinkDefinitionsMember, _objectManager.AllInstances<ILinkDefinitionData>(), this,
                nameof(LinksPackageRegistry.AllLinkDefinitions)).Collection;

        /// <inheritdoc/>
        public ILinkDefCatalog LinkDefCatalog => ModelObjectsFactory.CreateLinkDefinitionCatalog(_objectManager.Instance<LinkDefCatalogData>());

        /// <inheritdoc/>
        public ILinkDefinition PartLibMaterialLink => GetLinkDefinition(PropertiesModelDeployer.Definitions.PartLibMaterialLinkId);

        /// <inheritdoc/>
        public ILinkDefinition ProductManufacturerLink => GetLinkDefinition(PropertiesModelDeployer.Definitions.ProductManufacturerLinkId);

        /// <inheritdoc/>
        public ILinkDefinition SpecificationObjectSettingsTemplate => GetLinkDefinition(PropertiesModelDeployer.Definitions.SpecificationObjectSettingsTemplateId);

        /// <inheritdoc/>
        public ILinkDefinition ConsistOfLink => GetLinkDefinition(PropertiesModelDeployer.Definitions.ConsistOfLinkId);

        #endregion

        /// <inheritdoc/>
        public ILinkDefinition CreateLinkDefinition(Guid id, ILinkDefGroup ownerNode, string code = null)
        {
            // Keys name initial property values of the new data object; the owner node is passed
            // as its data object, not the wrapper, and a null ownerNode throws
            // NullReferenceException here.
            var argList = new Dictionary<string, object>
            {
                { "Id", id },
                { "OwnerNode", ownerNode.Data },
            };
            // Created with Persistent storage, whereas the other Create methods in this class
            // leave the storage type to the object manager's default.
            LinkDefinitionData data = _objectManager.Create<LinkDefinitionData>(CoreObjectStorageType.Persistent, argList);
            ILinkDefinition result = ModelObjectsFactory.CreateLinkDefinition(data);

            // Code goes through the wrapper's setter after creation; a null code leaves the
            // definition without one.
            if (code != null)
            {
                result.Code = code;
            }

            return result;
        }

        /// <inheritdoc/>
        public ILinkDefinition CreateLinkDefinition(ILinkDefGroup ownerNode, string code = null) => CreateLinkDefinition(Guid.NewGuid(), ownerNode, code);

        /// <inheritdoc/>
        public ILinkDefinitionEnd CreateLinkDefinitionEnd(ILinkDefinition linkDefinition, string name, string code, LinkDefinitionEndMultiplicity? multiplicity)
            => CreateLinkDefinitionEnd(Welletec.Polynom.Common.Helpers.CombGuidHelper.NewGuid(), linkDefinition, name, multiplicity, code);

        /// <inheritdoc/>
        public ILinkDefinitionEnd CreateLinkDefinitionEnd(Guid id, ILinkDefinition linkDefinition, string name, LinkDefinitionEndMultiplicity? multiplicity, string code)
        {
            // Every new end gets its own fresh JoinPointsCountData, attached below as
            // JoinPointsCount.
            JoinPointsCountData jpc = _objectManager.Create<JoinPointsCountData>();
            // A null multiplicity falls back to ZeroOrMany.
            var argList = new Dictionary<string, object>
            {
                { "Id", id },
                { "LinkDefinition", linkDefinition.Data },
                { "Multiplicity", multiplicity ?? LinkDefinitionEndMultiplicity.ZeroOrMany },
                { "JoinPointsCount", jpc },
            };
            LinkDefinitionEndData data = _objectManager.Create<LinkDefinitionEndData>(defaultParameters: argList);
            ILinkDefinitionEnd result = ModelObjectsFactory.CreateLinkDefinitionEnd(data);

            // Name is always assigned, even when null; Code is assigned only when given.
            result.Name = name;
            if (code != null)
            {
                result.Code = code;
            }

            return result;
        }

        /// <inheritdoc/>
        public ILinkDefGroup CreateLinkDefinitionCatalogNode(ILinkDefCatalog catalog, string name)
            => CreateLinkDefinitionCatalogNode(Welletec.Polynom.Common.Helpers.CombGuidHelper.NewGuid(), catalog, name);

        /// <inheritdoc/>
        public ILinkDefGroup CreateLinkDefinitionCatalogNode(ILinkDefGroup parentNode, string name)
            => CreateLinkDefinitionCatalogNode(Welletec.Polynom.Common.Helpers.CombGuidHelper.NewGuid(), parentNode, name);

        /// <inheritdoc/>
        public ILinkDefGroup CreateLinkDefinitionCatalogNode(Guid id, ILinkDefCatalog catalog, string name)
        {
            // The definitions package registry builds the group data; passing the catalog with a
            // null parent makes a top-level node. The result is cast to ILinkDefGroupData, which
            // throws InvalidCastException if the returned data does not implement it.
            var data = _propertiesModelRegistry.DefinitionsPackageRegistry.CreateDefinitionCatalogNodeData<LinkDefGroupData>(id, catalog: catalog, parentNode: null, name);
            return ModelObjectsFactory.CreateLinkDefinitionCatalogNode((ILinkDefGroupData)data);
        }

        /// <inheritdoc/>
        public ILinkDefGroup CreateLinkDefinitionCatalogNode(Guid id, ILinkDefGroup parentNode, string name)
        {
            // Same as the catalog overload, but with a null catalog and the given parent, so the
            // new group sits under parentNode.
            var data = _propertiesModelRegistry.DefinitionsPackageRegistry.CreateDefinitionCatalogNodeData<LinkDefGroupData>(id, catalog: null, parentNode: parentNode, name);
            return ModelObjectsFactory.CreateLinkDefinitionCatalogNode((ILinkDefGroupData)data);
        }

        /// <inheritdoc/>
        public ILinkDefinition GetLinkDefinitionByCode(string code)
        {
            // Codes are stored as string attributes named LinkDefinitionCodeAttribute. The
            // attribute holding this value is found and its owner returned if it is an
            // ILinkDefinition; no attribute or another owner type gives null.
            IStringAttribute stringAttribute = _propertiesModelRegistry.CommonModelRegistry.GetStringAttribute(LinkDefinitionCodeAttribute, code);
            return stringAttribute?.StringAttributeOwner as ILinkDefinition;
        }

        /// <inheritdoc/>
        public ILinkDefinitionEnd GetLinkDefinitionEndByCode(string code)
        {
            // Linear scan: each end's data is wrapped in turn until one has a matching Code, and
            // null is returned if none does.
            return _objectManager.AllInstances<ILinkDefinitionEndData>().Select(data => ModelObjectsFactory.CreateLinkDefinitionEnd(data)).FirstOrDefault(item => item.Code == code);
        }

        /// <inheritdoc/>
        public ILinkDefinition GetLinkDefinitionByAbsoluteCode(string absoluteCode)
        {
            // Null or empty input gives null rather than an exception.
            if (string.IsNullOrEmpty(absoluteCode))
                return null;

            // Only strings starting with the link-definition prefix are accepted; anything else
            // gives null.
            if (!absoluteCode.StartsWith(CodeableApiObjectBehavior.GetPrefixByTypeStatic(AbleToHaveCodeType.LinkDefinition)))
                return null;

            // Empty parts are dropped, so "A:B" and "A::B" both give [A, B] and B is taken as the
            // code, while "A:B:C" gives three parts and returns null.
            var arr = absoluteCode.Split(new string[] { ":" }, System.StringSplitOptions.RemoveEmptyEntries);
            if (arr.Length != 2)
                return null;

            string linkDefCode = arr[1];

            return GetLinkDefinitionByCode(linkDefCode);
        }

        /// <inheritdoc/>
        public ILinkDefinitionEnd GetLinkDefinitionEndByAbsoluteCode(string absoluteCode)
        {
            if (string.IsNullOrEmpty(absoluteCode))
                return null;

            // The link-definition prefix is checked because the part before "::" must itself be a
            // link-definition absolute code.
            if (!absoluteCode.StartsWith(CodeableApiObjectBehavior.GetPrefixByTypeStatic(AbleToHaveCodeType.LinkDefinition)))
                return null;

            // Splits on the double colon into the definition part and the end part, e.g. "A:B::C"
            // gives ["A:B", "C"].
            var arr = absoluteCode.Split(new string[] { "::" },
                System.StringSplitOptions.RemoveEmptyEntries);
            if (arr.Length != 2)
                return null;

            // The definition part goes through GetLinkDefinitionByAbsoluteCode, so it must itself
            // split on single colons into exactly two parts.
            var link = GetLinkDefinitionByAbsoluteCode(arr[0]);
            if (link == null)
                return null;

            // The end is matched by comparing its whole AbsoluteCode with the input, not by arr[1]
            // alone.
            return link.LinkDefinitionEnds.FirstOrDefault(t => t.AbsoluteCode == absoluteCode);
        }

        /// <inheritdoc/>
        public IEnumerable<ILinkInstance> GetLinkLinkMembersLazy(ILink link)
        {
            // Joins the instances where the link is the source with those where it is the
            // destination. Union drops an instance found in both, and the result stays lazy, so
            // each instance is wrapped only during enumeration.
            return link.Data.LinkInstanceData_SrcLink.GetLazyObjects<LinkInstanceData>().Union(link.Data.LinkInstanceData_DstLink.GetLazyObjects<LinkInstanceData>())
                .Select(data => ModelObjectsFactory.CreateLinkInstance(data));
        }

        /// <inheritdoc/>
        public IEnumerable<ILinkable> GetLinksLinkedItems(IEnumerable<ILink> linkRefs, Engine.DataLayer.DataObjectLoadType loadType)
        {
            // Materialised once so that the prefetch and the selection below work over the same
            // links and the input is enumerated only once.
            List<ILink> list = linkRefs.ToList();
            // Loads the linked-item role of all links in one call, with the given load type,
            // before SourceLinkedItem is read for each link.
            _objectManager.FetchRoleObjects(list.Select(link => link.Data), LinkData.RoleLinkedItem, loadType);
            // Links whose SourceLinkedItem is null are left out, and the sequence stays lazy.
            return list.Select(t => t.SourceLinkedItem).Where(t => t != null);
        }

        /// <inheritdoc/>
        public ILinkDefinitionEnd GetLinkDefinitionEnd(Guid id)
            => GetAbleToHaveIdObject(id, new[] { LinkDefinitionEndData.RunTimeClass() }) as ILinkDefinitionEnd;

        /// <inheritdoc/>
        public ILinkDefinitionEnd GetLinkDefinitionEnd(ILinkDefinitionEndData data)
            => ModelObjectsFactory.CreateLinkDefinitionEnd(data);

        /// <inheritdoc/>
        public ILinkDefinition GetLinkDefinition(Guid id)
            => GetAbleToHaveIdObject(id, new[] { LinkDefinitionData.RunTimeClass() }) as ILinkDefinition;

        /// <inheritdoc/>
        public ILinkDefinition GetLinkDefinition(ILinkDefinitionData data)
            => ModelObjectsFactory.CreateLinkDefinition(data);

        /// <inheritdoc/>
        public ILinkDefGroup GetLinkDefinitionCatalogNode(Guid id)
            => GetAbleToHaveIdObject(id, new[] { DefinitionGroupData.RunTimeClass() }) as ILinkDefGroup;

        /// <inheritdoc/>
        public ILinkDefGroup GetLinkDefinitionCatalogNode(ILinkDefGroupData data)
            => ModelObjectsFactory.CreateLinkDefinitionCatalogNode(data);

        /// <inheritdoc/>
        public ILinkInstance GetLinkMember(Guid id)
            => GetAbleToHaveIdObject(id, new[] { LinkInstanceData.RunTimeClass() }) as ILinkInstance;

        /// <inheritdoc/>
        public ILinkInstance GetLinkMember(ILinkInstanceData data)
            => ModelObjectsFactory.CreateLinkInstance(data);

        #region Links
        /// <inheritdoc/>
        public ILinkDefCatalog GetLinkDefinitionCatalog(Guid id)
            => GetAbleToHaveIdObject(id, new[] { LinkDefCatalogData.RunTimeClass() }) as ILinkDefCatalog;
        #endregion

        /// <inheritdoc/>
        public ILink CreateLink(ILinkable linkable, ILinkDefinitionEnd linkDefinitionEnd)
        {
            // Either argument being null throws ArgumentNullException without a parameter name.
            if (linkable == null || linkDefinitionEnd == null)
                throw new System.ArgumentNullException();

            var argList = new Dictionary<string, object>
            {
                { "LinkedItem", linkable.Data },
                { "LinkDefEnd", linkDefinitionEnd.Data },
            };

            // No storage type is passed, so the object manager's default applies.
            LinkData linkData = _objectManager.Create<LinkData>(defaultParameters: argList);
            return ModelObjectsFactory.CreateLink(linkData);
        }

        /// <inheritdoc/>
        public ILinkDefCatalog GetLinkDefinitionCatalog(ILinkDefCatalogData data)
            => ModelObjectsFactory.CreateLinkDefinitionCatalog(data);

        /// <inheritdoc/>
        public ILinkDefCatalog CreateLinkDefCatalog()
        {
            // The catalog always gets the fixed id AllLinkDefinitionsId; the LinkDefCatalog
            // property later finds it through Instance<LinkDefCatalogData>() rather than by this
            // id.
            var argList = new Dictionary<string, object>
            {
                { "Id", PropertiesModelDeployer.Catalogs.AllLinkDefinitionsId },
            };
            LinkDefCatalogData data = _objectManager.Create<LinkDefCatalogData>(defaultParameters: argList);
            return ModelObjectsFactory.CreateLinkDefinitionCatalog(data);
        }

        /// <inheritdoc/>
        public void Init(IPropertiesModelRegistry propertiesModelRegistry)
        {
            // Completes the setup after construction; see _propertiesModelRegistry for the calls
            // that depend on it.
            this._propertiesModelRegistry = propertiesModelRegistry;
        }
    }
}
