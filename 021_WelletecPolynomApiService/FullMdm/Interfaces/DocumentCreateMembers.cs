using System;
using Documents = Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;

namespace Welletec.Polynom.Api.Service
{
    /// <summary>
    /// The server's forms of the document catalogs' create calls: document groups are the wrappers'
    /// catalog nodes and a document takes its protection as the wrapper's byte; the values the
    /// wrappers' calls do not take are set after. Groups and documents are created through the session's event loggers.
    /// </summary>
    public static partial class ApiObjectCreateMembers
    {
        extension(IDocumentCatalog apiObject)
        {
            public IDocumentGroup CreateDocumentGroup(string name, bool? isEntry, int? iconCode, Guid? id, ObjectStorageType storageType) =>
                NewDocumentGroup(apiObject, name, isEntry, iconCode, id);
        }

        extension(IDocumentGroup apiObject)
        {
            public IDocumentGroup CreateDocumentGroup(string name, bool? isEntry, int? iconCode, Guid? id, ObjectStorageType storageType) =>
                NewDocumentGroup(apiObject, name, isEntry, iconCode, id);

            public IDocument CreateDocument(string name, string? description, string? designation, DateTime? creationDate, Guid? id,
                ObjectStorageType storageType, Protection protection)
            {
                var document = apiObject.ToApiObject<IDocument>(apiObject.GetEventLoggers().DocumentLogger.LogCreating(
                    () => (id.HasValue ? apiObject.CallWrapper<IDocument>("CreateDocument", id.Value, name, (byte)protection)
                        : apiObject.CallWrapper<IDocument>("CreateDocument", name, (byte)protection)).GetWrapper<Documents.IDocument>()!,
                    apiObject.GetWrapper<Documents.IDocumentGroup>()!));
                if (description != null)
                    document.SetWrapperValue("Description", description);
                if (designation != null)
                    document.SetWrapperValue("Designation", designation);
                if (creationDate.HasValue)
                    document.SetWrapperValue("CreationDate", creationDate.Value);
                return document;
            }
        }

        private static IDocumentGroup NewDocumentGroup(object owner, string name, bool? isEntry, int? iconCode, Guid? id)
        {
            var group = owner.ToApiObject<IDocumentGroup>(owner.GetEventLoggers().DocumentGroupLogger.LogCreating(
                () => (id.HasValue ? owner.CallWrapper<IDocumentGroup>("CreateDocumentCatalogNode", id.Value, name)
                    : owner.CallWrapper<IDocumentGroup>("CreateDocumentCatalogNode", name)).GetWrapper<Documents.IDocumentGroup>()!,
                owner.GetStructureItemReference()));
            if (isEntry.HasValue)
                group.SetWrapperValue("IsEntry", isEntry.Value);
            if (iconCode.HasValue)
                group.SetWrapperValue("IconCode", iconCode.Value);
            return group;
        }
    }
}
