namespace Welletec.Polynom.Api.Service
{
    /// <summary>
    /// The server's forms of a document owner's link calls: the wrappers link from the document's side.
    /// </summary>
    public static partial class ApiObjectCreateMembers
    {
        extension(IDocumentOwner apiObject)
        {
            public void LinkDocument(IDocument document) => document.CallWrapper<object>("LinkDocumentToOwner", apiObject);

            public bool UnlinkDocument(IDocument document) => document.CallWrapper<bool>("UnlinkDocumentFromOwner", apiObject);
        }
    }
}
