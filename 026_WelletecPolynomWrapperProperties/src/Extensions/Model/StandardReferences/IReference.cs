/*
 * Declares a standard reference, the top of the catalog hierarchy. A reference owns catalogs, a
 * document catalog, a viewpoint catalog and a set of reference entries joined through
 * IReferenceEntryItem records. It can create catalogs, copy itself under a new name and delete
 * entries, and it has a settable link to an IReferencesManager, whose Instances collection holds
 * references.
 */
using System;
using System.Runtime.InteropServices;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences
{
    public interface IReference : Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider.ILocateableApiObject, Welletec.Polynom.Wrapper.Common.Extensions.Model.IAbleToHaveId, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes.IOwnerScope, Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation.IAbleToHaveChangeableName, Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation.IAbleToHaveDescription, Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation.IAbleToHaveIcon, IInNeedToCompleteCreate, IDeleteableWithPreparing, IStructureItem, IModelObject, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes.IPropertyOwnerScope, IDeleteable, Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation.IAbleToHaveName
    {
        Welletec.Polynom.Wrapper.Properties.IReferenceData Data { get; }
        IModelCollection<ICatalog> Catalogs { get; }
        /// <summary>
        /// Settable, and also creatable with a caller-chosen id through CreateDocumentCatalog,
        /// which returns nothing; ViewpointCatalog pairs with CreateViewpointCatalog in the same
        /// way.
        /// </summary>
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents.IDocumentCatalog DocumentCatalog { get; set; }
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints.IViewpointCatalog ViewpointCatalog { get; set; }
        IModelCollection<Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IReferenceEntry> Entries { get; }
        IModelCollection<Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IReferenceEntry> Entry { get; }
        /// <summary>
        /// Holds the IReferenceEntryItem records that link this reference to entries.
        /// EnsureRoleEntry, GetRoleEntry and RemoveRoleEntry work on them keyed by the entry,
        /// mirroring the reference-keyed trio on IReferenceEntry.
        /// </summary>
        IModelCollection<Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IReferenceEntryItem> ReferenceEntryItemData { get; }
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IReferencesManager ReferencesManager { get; set; }
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security.IReferenceSecurity Security { get; set; }
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IReferenceEntryItem EnsureRoleEntry(Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IReferenceEntry obj);
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IReferenceEntryItem GetRoleEntry(Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IReferenceEntry obj);
        bool RemoveRoleEntry(Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IReferenceEntry obj);
        /// <summary>
        /// This overload takes no id; the Guid overload lets the caller fix the new catalog's id.
        /// </summary>
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.ICatalog CreateCatalog(string catalogName);
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.ICatalog CreateCatalog(Guid id, string catalogName);
        void CreateDocumentCatalog(Guid documentCatalogId);
        void CreateViewpointCatalog(Guid viewpointCatalogId);
        /// <summary>
        /// Returns a new reference named nameOfTheCopy. options selects what is carried over and
        /// checkProtectionCallback is handed to protection checks, the same pair ICatalog.CopyTo
        /// takes.
        /// </summary>
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IReference Copy(string nameOfTheCopy, Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization.ClassificationCopyingOptions options, Welletec.Polynom.Wrapper.Common.Extensions.Model.ICheckProtectionCallback checkProtectionCallback);
        /// <summary>
        /// Takes the entry itself and returns nothing, whereas RemoveRoleEntry works on the linking
        /// item keyed by an entry and returns a bool.
        /// </summary>
        void DeleteReferenceEntry(Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IReferenceEntry entry);
    }
}
