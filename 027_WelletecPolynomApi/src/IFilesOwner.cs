/*
 * Declares an owner of files that creates each file from a name, a body and an optional id.
 */
namespace Welletec.Polynom.Api;

public interface IFilesOwner : IPropertyOwner, IAbleToHaveId
{
    IApiReadOnlyCollection<IFile> Files { get; }
    IFile CreateFile(string name, byte[] body, Guid? id = null);
}
