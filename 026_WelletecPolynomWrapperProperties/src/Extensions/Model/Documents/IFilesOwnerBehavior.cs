/*
 * Mirrors the file members of IFilesOwner: the file collection, adding a file from a body, name
 * and id, and deleting one.
 */
using System;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents
{
    /// 
    /// Поведение для .
    /// 
    public interface IFilesOwnerBehavior
    {
        IModelCollection<IFile> Files { get; }

        IFile AddFile(byte[] body, string name, Guid id);

        void DeleteFile(IFile file);
    }
}
