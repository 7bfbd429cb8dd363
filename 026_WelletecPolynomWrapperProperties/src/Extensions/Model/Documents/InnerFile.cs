/*
 * Wraps inner-file data as a model object whose body, size and hash stay consistent. Setting Body
 * stores it, then recomputes the hash through the documents package registry and updates Size.
 * Member-change events for Body and Size are turned into property-changed notifications. Deletion
 * and the files collection go straight to the underlying data and the members factory.
 */
using System;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents
{
    public class InnerFile : ModelObject, IInnerFile
    {
        private readonly IPropertiesModelRegistry _registry;
        private readonly IMembersFactory _collectionWrappersFactory;
        private WeakReference<IStoredCollectionMember<IFile>> _filesMember;

        public InnerFile(IInnerFileData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager)
            : base(data, subscriptionsManager, registry)
        {
            _registry = registry;
            _collectionWrappersFactory = _registry.CommonModelRegistry.MembersFactory;
        }

        public new IInnerFileData Data => (IInnerFileData)base.Data;

        public byte[] Body
        {
            get => Data.Body;
            set
            {
                // The value is read back after storing, so the comparison uses what the data
                // actually holds. The != is a reference check on the arrays: assigning a new array
                // with the same bytes still recomputes hash and size, while reassigning the same
                // array skips it.
                var oldValue = Body;
                Data.Body = value;
                var newValue = Body;

                if (oldValue != newValue)
                {
                    AfterSetValueBody(newValue);
                }
            }
        }

        public int Size
        {
            get => Data.Size;
            set => Data.Size = value;
        }

        /// <summary>
        /// The weak-reference field is passed by ref so the ensured collection member can be held
        /// between reads and rebuilt if collected.
        /// </summary>
        public IModelCollection<IFile> Files =>
            _collectionWrappersFactory
                .EnsureStoredCollectionMember(ref _filesMember, Data.Files, this, nameof(Data.Files))
                .Collection;

        public void Delete() => Data.PrivateDelete();

        /// <summary>
        /// Keeps derived values in step with the body. For example, a 1024-byte array gives Size
        /// 1024, and null gives Size 0. Size is written through the property, which stores into
        /// Data.Size.
        /// </summary>
        private void AfterSetValueBody(byte[] value)
        {
            Data.Hash = GetHash(value);
            Size = value != null ? value.Length : 0;
        }

        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);

            switch (memberName)
            {
                // The data member names match this class's property names, so the data name is
                // raised as the property name.
                case nameof(Data.Body):
                    OnPropertyChanged(nameof(Data.Body));
                    break;

                case nameof(Data.Size):
                    OnPropertyChanged(nameof(Data.Size));
                    break;
            }
        }

        private int GetHash(byte[] value) => _registry.DocumentsPackageRegistry.GetInnerFileHash(value);
    }
}
