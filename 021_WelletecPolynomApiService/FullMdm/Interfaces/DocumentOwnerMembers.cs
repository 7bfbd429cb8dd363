namespace Welletec.Polynom.Api.Service
{
    /// <summary>
    /// The server's forms of a document owner's and a document's link calls: the wrappers link from the document's side.
    /// </summary>
    public static partial class ApiObjectCreateMembers
    {
        extension(IDocumentOwner apiObject)
        {
            public void LinkDocument(IDocument document) => document.CallWrapper<object>("LinkDocumentToOwner", apiObject);

            public bool UnlinkDocument(IDocument document) => document.CallWrapper<bool>("UnlinkDocumentFromOwner", apiObject);
        }

        extension(IDocument apiObject)
        {
            public void LinkDocumentOwner(IDocumentOwner documentOwner) => apiObject.CallWrapper<object>("LinkDocumentToOwner", documentOwner);

            public bool UnlinkDocumentOwner(IDocumentOwner documentOwner) => apiObject.CallWrapper<bool>("UnlinkDocumentFromOwner", documentOwner);
        }
    }
}
