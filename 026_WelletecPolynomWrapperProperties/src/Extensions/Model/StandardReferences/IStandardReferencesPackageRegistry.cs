/*
 * Declares the central registry of the standard-references package. It exposes the package
 * factory, the all-references root, the references manager and an IPropertiesModelRegistry, the
 * same type Init receives. Creation methods build references, catalogs, groups and elements, each
 * in one variant that lets the caller fix the Guid and one that does not. Lookup methods return a
 * model object by id or by its data record, and for elements also by unique id or extra location.
 * Two fetch methods load the parent or child nodes of groups.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences
{
    public interface IStandardReferencesPackageRegistry : IModelRegistry
    {
        /// <summary>
        /// Hides the base factory property with the package's own factory type, so callers reach
        /// its Create methods without a cast.
        /// </summary>
        new Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IStandardReferencesPackageFactory ModelObjectsFactory { get; }
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IAllStandardReferences AllStandardReferences { get; }
        IModelCollection<Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IReference> AllStandardReferencesCollection { get; }
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IReferencesManager ReferencesManager { get; }
        IPropertiesModelRegistry PropertiesModelRegistry { get; }
        /// <summary>
        /// Takes the same IPropertiesModelRegistry type that PropertiesModelRegistry returns and
        /// that ISerialNumbersPackageRegistry.Init also receives.
        /// </summary>
        void Init(IPropertiesModelRegistry propertiesModelRegistry);
        /// <summary>
        /// Two overloads: this one takes only a name, the next lets the caller fix the reference's
        /// Guid.
        /// </summary>
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IReference CreateReference(string name);
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IReference CreateReference(Guid id, string name);
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.ICatalog CreateCatalog(Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IReference reference, string catalogName);
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.ICatalog CreateCatalog(Guid id, Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IReference reference, string catalogName);
        /// <summary>
        /// Groups are created under a catalog as a root node or under a parent group as a child.
        /// Each placement comes with and without a caller-given Guid, four overloads in all.
        /// </summary>
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IGroup CreateGroup(Guid id, Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.ICatalog catalog, string name);
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IGroup CreateGroup(Guid id, Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IGroup parentNode, string name);
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IGroup CreateGroup(Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.ICatalog catalog, string name);
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IGroup CreateGroup(Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IGroup parentNode, string name);
        /// <summary>
        /// The element is placed in the given group; protection is the same byte that
        /// IGroup.CreateElement takes.
        /// </summary>
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IElement CreateElement(Guid id, Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IGroup group, string name, byte protection);
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IElement CreateElement(Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IGroup group, string name, byte protection);
        /// <summary>
        /// Takes a whole sequence of groups, so the parent nodes of many groups are fetched in one
        /// call rather than group by group.
        /// </summary>
        void FetchAllParentNodes(IEnumerable<Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IGroup> allNodes);
        /// <summary>
        /// The group is an IMultiGroup, the type of ICatalog.RootNodes, and loadType is a
        /// DataObjectLoadType from the engine data layer, passed along with it.
        /// </summary>
        void FetchReferenceCatalogNodeChildNodes(Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.IMultiGroup group, Welletec.Polynom.Engine.DataLayer.DataObjectLoadType loadType);
        /// <summary>
        /// Maps an IMultiCatalog to an IReference; the overloads further down instead take a Guid
        /// or an IReferenceData.
        /// </summary>
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IReference GetStandardReference(Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.IMultiCatalog item);
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IElement GetClassificationItemByExtraLocation(string location);
        /// <summary>
        /// Elements are looked up here as classification items. Each model type has a pair of
        /// lookups, one by Guid and one by its data record.
        /// </summary>
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IElement GetClassificationItem(Guid id);
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IElement GetClassificationItem(Welletec.Polynom.Wrapper.Properties.IElementData elementData);
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IGroup GetReferenceCatalogNode(Guid id);
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IGroup GetReferenceCatalogNode(Welletec.Polynom.Wrapper.Properties.IGroupData data);
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.ICatalog GetReferenceCatalog(Guid id);
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.ICatalog GetReferenceCatalog(Welletec.Polynom.Wrapper.Properties.ICatalogData data);
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IReference GetStandardReference(Guid id);
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IReference GetStandardReference(Welletec.Polynom.Wrapper.Properties.IReferenceData data);
        /// <summary>
        /// A third key for elements beside Guid and data record: the unique id string, typed string
        /// rather than Guid.
        /// </summary>
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IElement GetClassificationItemByUniqueId(string uniqueId);
    }
}
