/*
 * Declares the disposable factory that turns data records into model objects for the
 * standard-references package. Each Create method takes the matching data interface and returns
 * its wrapper: reference, catalog, group, element, entry item, manager or the all-references root.
 * Two further methods build behavior helpers from an existing model object instead of a data
 * record.
 */
using System;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences
{
    public interface IStandardReferencesPackageFactory : IModelObjectsFactory, IDisposable
    {
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IReference CreateStandardReference(Welletec.Polynom.Wrapper.Properties.IReferenceData data);
        /// <summary>
        /// Groups are named reference catalog nodes here and in the registry's lookups; the result
        /// type is IGroup.
        /// </summary>
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IGroup CreateReferenceCatalogNode(Welletec.Polynom.Wrapper.Properties.IGroupData data);
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IElement CreateElement(Welletec.Polynom.Wrapper.Properties.IElementData data);
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IReferenceEntryItem CreateReferenceEntryItem(Welletec.Polynom.Wrapper.Properties.IReferenceEntryItemData data);
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IReferencesManager CreateReferencesManager(Welletec.Polynom.Wrapper.Properties.IReferencesManagerData data);
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.ICatalog CreateReferenceCatalog(Welletec.Polynom.Wrapper.Properties.ICatalogData data);
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IAllStandardReferences CreateAllStandardReferences(Welletec.Polynom.Wrapper.Properties.IAllStandardReferencesData data);
        /// <summary>
        /// Takes the model entry rather than a data record and returns the get, set and subscribe
        /// helper for its IsEntry flag.
        /// </summary>
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IReferenceEntryBehavior CreateReferenceEntryBehavior(Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IReferenceEntry referenceEntry);
        /// <summary>
        /// Builds an IStructureItemBehavior for an existing IStructureItem; references, catalogs,
        /// groups and the all-references root all implement IStructureItem.
        /// </summary>
        IStructureItemBehavior CreateStructureItemBehavior(IStructureItem structureItem);
    }
}
