/*
 * Gives an IFilesOwner its file operations: listing, adding and deleting files. Listing goes
 * through the common members factory, creating goes through the documents package registry, and
 * deleting only accepts files of this owner. The behavior keeps the owner and registry from
 * construction and holds the collection wrapper weakly between calls.
 */
using System;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents
{
    public class FilesOwnerBehavior : IFilesOwnerBehavior
    {
        private readonly IFilesOwner _owner;
        private readonly IPropertiesModelRegistry _registry;
        /// <summary>
        /// Weakly held, so the wrapper may be collected while unused and is then ensured again on
        /// the next read of Files.
        /// </summary>
        private WeakReference<IStoredCollectionMember<IFile>> _filesMember;

        public FilesOwnerBehavior(IFilesOwner owner, IPropertiesModelRegistry registry)
        {
            _owner = owner;
            _registry = registry;
        }

        /// <summary>
        /// Passes the weak-reference field by ref together with the owner's data files and member
        /// name, and returns the collection of the ensured member.
        /// </summary>
        public IModelCollection<IFile> Files =>
            _registry.CommonModelRegistry.MembersFactory
                .EnsureStoredCollectionMember(ref _filesMember, _owner.Data.Files, _owner, nameof(_owner.Data.Files))
                .Collection;

        /// <summary>
        /// Creation is delegated to the registry with this behavior's owner, so the new file
        /// belongs to that owner.
        /// </summary>
        public IFile AddFile(byte[] body, string name, Guid id) => _registry.DocumentsPackageRegistry.CreateFile(body, name, _owner, id);

        public void DeleteFile(IFile file) 
        {
            // Compares by reference on the interface. A file of another owner throws
            // ArgumentException before anything is deleted, and a null file fails on the property
            // access.
            if (file.FilesOwner != _owner)
                throw new ArgumentException(ExceptionMessagesResources.CannotDeleteFileFromOtherOwner);

            file.DirectDelete();
        }
    }
}
