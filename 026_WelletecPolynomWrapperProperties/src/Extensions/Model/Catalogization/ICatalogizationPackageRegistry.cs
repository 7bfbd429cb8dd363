/*
 * Declares the contract of a catalogization model registry. It exposes an object factory and the
 * collection of all multi-cataloged items. It builds security and right objects for catalogs,
 * catalog nodes, concepts and standard references. It also resolves catalog, node, structure item
 * and cataloged item wrappers, mostly in overload pairs that take either a Guid id or the matching
 * data object.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization
{
    public interface ICatalogizationPackageRegistry : IModelRegistry
    {
        ICatalogizationPackageFactory ModelObjectsFactory { get; }
        /// <summary>
        /// Holds the multi-cataloged items of the registry, the same item type that
        /// GetMultiCatalogedItem resolves.
        /// </summary>
        IModelCollection<IMultiCatalogedItem> AllNodeElements { get; }

        IEnumerable<IGroupPropertyOwner> RequestAllMultiCatalogedElementFor(IMultiGroup multiGroup);

        IReferenceRight CreateStandardReferenceRight(IReferenceSecurity referenceSecurity, IRole role);

        IGroupSecurityStorable CreateSecuritableCatalogNodeSecurity(IGroupWithSecurity catalogNode);

        /// <summary>
        /// A node right is created for one subject inside a node's storable security, and it also
        /// receives the storable right of the parent structure item.
        /// </summary>
        IGroupRightStorable CreateSecuritableCatalogNodeRight(ISecurityAccessSubject subject, IGroupSecurityStorable groupSecurityStorable, IStructureRightStorable parentRight);

        ICatalogRightStorable CreateSecuritableCatalogRight(ICatalogSecurityStorable catalogSecurityStorable, ISecurityAccessSubject subject);

        Guid GetSecuritableElementTag();

        IGroupConceptRightStorable CreateSecuritableCatalogNodeConceptRight(IStructureConceptSecurity structureConceptSecurity, ISecurityAccessSubject subject);

        /// <summary>
        /// Unlike the Create methods that return storable objects, this one combines a concept
        /// security with an existing structure right.
        /// </summary>
        IStructureConceptRight CreateConcreteStructureConceptRight(IStructureConceptSecurity structureConceptSecurity, IStructureRight structureRight);

        ICatalogSecurity CreateCatalogSecurity(IStructureItemWithSecurity structureItemWithSecurity);

        IGroupSecurity CreateGroupSecurity(IStructureItemWithSecurity structureItemWithSecurity);

        Guid GetConceptTag(IConcept concept);

        /// <summary>
        /// Catalog and group rights are both built from a full security object plus a storable
        /// right passed as rightForCreatingProxy.
        /// </summary>
        IStructureRight CreateCatalogRight(ICatalogSecurity catalogSecurity, IStructureRightStorable rightForCreatingProxy);

        IGroupRight CreateGroupRight(IGroupSecurity groupSecurity, IStructureRightStorable rightForCreatingProxy);

        ICatalogSecurityStorable CreateSecuritableCatalogSecurity(ICatalogWithSecurity catalogWithSecurity);

        IReferenceSecurity CreateStandardReferenceSecurity(IReference reference);

        /// <summary>
        /// The Guid overload and the data overload of each Get method return the same wrapper type.
        /// </summary>
        ICatalogWithSecurity GetSecuritableCatalog(Guid id);

        ICatalogWithSecurity GetSecuritableCatalog(ICatalogWithSecurityData data);

        IGroupWithSecurity GetSecuritableCatalogNode(Guid id);

        IGroupWithSecurity GetSecuritableCatalogNode(IGroupWithSecurityData data);

        IStructureItemWithSecurity GetSecuritableStructureItem(Guid id);

        IStructureItemWithSecurity GetSecuritableStructureItem(IStructureItemWithSecurityData data);

        IReferenceSecurity GetRefrenceSecurity(IReferenceSecurityData data);

        IMultiCatalogedItem GetMultiCatalogedItem(Guid id);

        IMultiCatalogedItem GetMultiCatalogedItem(IMultiCatalogedItemData data);
    }
}
