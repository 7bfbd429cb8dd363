using System;

namespace Welletec.Polynom.Api.Service
{
    /// <summary>
    /// The server's form of a files owner's create call (the wrappers add a file with the body first
    /// and always take an identifier), and a file's document: the owner of the file when it is a document.
    /// </summary>
    public static partial class ApiObjectCreateMembers
    {
        extension(IFilesOwner apiObject)
        {
            public IFile CreateFile(string name, byte[] body, Guid? id) =>
                apiObject.CallWrapper<IFile>("AddFile", body, name, id ?? Guid.NewGuid());
        }

        extension(IFile apiObject)
        {
            public IDocument? Document => apiObject.ToApiObject<IDocument?>(
                apiObject.WrapperFile?.FilesOwner as Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents.IDocument);
        }
    }
}
