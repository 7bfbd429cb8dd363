/*
 * Declares a named, described, disposable file. It has a nullable byte-array body, a size, an
 * emptiness flag, settable creation and modification dates, and its owner.
 */
namespace Welletec.Polynom.Api;

public interface IFile : IPropertyOwner, IAbleToHaveId, IDisposable, IDeleteableApiObject, IAbleToHaveChangeableName, IAbleToHaveDescription
{
    [Obsolete("Became obsolete in version 23")]
    IDocument? Document { get; }
    DateTime CreationDate { get; set; }
    DateTime ModificationDate { get; set; }
    int Size { get; }
    byte[]? Body { get; set; }
    bool IsEmpty { get; }
    IFilesOwner FilesOwner { get; }
}
