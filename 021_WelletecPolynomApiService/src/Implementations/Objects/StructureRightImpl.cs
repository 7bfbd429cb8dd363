/*
 * Exposes a wrapped structure right to the API with the same layered hooks as the other model
 * objects. Each hook defers to ModelObjectImpl first and then matches the byte index against the
 * StructureRight metadata. Read, ReadWrite and CreatingDeleting can be read and written, while
 * Subject, the three CanChange flags and IsOverriddenByReferenceAdministratorRight can only be
 * read, with Subject returned in API data form. Property-changed names from the publisher are
 * mapped to queued events for all eight readable members, and no operations are added.
 */
using Welletec.Polynom.Api.DataContract;
using Welletec.Polynom.Api.Metadata;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Api;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Api;
using Welletec.Polynom.Wrapper.Security;
using Meta = Welletec.Polynom.Api.Metadata.Meta;

#pragma warning disable CS0108 // Член скрывает унаследованный член: отсутствует новое ключевое слово.
#pragma warning disable CS1591 // В связи с отсутствием комментария XML для открытого видимого типа или члена

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    internal class StructureRightImpl : ModelObjectImpl, IStructureRightImpl, IObjectImpl, IEntityImpl
    {
        /// <summary>
        /// Lets a caller choose the ApiObjectMeta passed to the base while still wrapping a
        /// structure right. The handlers below match indices against the Meta.StructureRight
        /// members whatever meta is given here.
        /// </summary>
        internal StructureRightImpl(ObjectManager objectManager, ApiObjectMeta apiObjectMeta, IStructureRight fullMdmStructureRight)
            : base(objectManager, apiObjectMeta, fullMdmStructureRight, true)
        {
            StructureRight = fullMdmStructureRight;
        }

        /// <summary>
        /// Default form, which passes the StructureRight meta to the base.
        /// </summary>
        internal StructureRightImpl(ObjectManager objectManager, IStructureRight fullMdmStructureRight)
            : base(objectManager, Meta.Meta.StructureRight, fullMdmStructureRight, true)
        {
            StructureRight = fullMdmStructureRight;
        }

        public IStructureRight StructureRight { get; }

        /// <summary>
        /// Adds nothing: the result is whatever the base reports.
        /// </summary>
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperation(operationImpl, index))
            {
                return true;
            }

            return false;
        }

        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
            {
                return true;
            }
            // Each flag is read from the wrapped right on every call, so the value reflects its
            // current state.
            if (Meta.Meta.StructureRight.Read.Match(index))
            {
                value = StructureRight.Read;
                return true;
            }
            if (Meta.Meta.StructureRight.ReadWrite.Match(index))
            {
                value = StructureRight.ReadWrite;
                return true;
            }
            if (Meta.Meta.StructureRight.CreatingDeleting.Match(index))
            {
                value = StructureRight.CreatingDeleting;
                return true;
            }
            // Subject is an object, so it goes through ObjectManager.GetApiObjectData instead of
            // being returned directly.
            if (Meta.Meta.StructureRight.Subject.Match(index))
            {
                value = ObjectManager.GetApiObjectData(StructureRight.Subject);
                return true;
            }
            // The CanChange flags can only be read here; SetValue has no branch for them.
            if (Meta.Meta.StructureRight.CanChangeRead.Match(index))
            {
                value = StructureRight.CanChangeRead;
                return true;
            }
            if (Meta.Meta.StructureRight.CanChangeReadWrite.Match(index))
            {
                value = StructureRight.CanChangeReadWrite;
                return true;
            }
            if (Meta.Meta.StructureRight.CanChangeCreatingDeleting.Match(index))
            {
                value = StructureRight.CanChangeCreatingDeleting;
                return true;
            }
            if (Meta.Meta.StructureRight.IsOverriddenByReferenceAdministratorRight.Match(index))
            {
                value = StructureRight.IsOverriddenByReferenceAdministratorRight;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Three flags are writable. Each branch unboxes the incoming value, which throws for
        /// anything that is not a boxed bool, writes only when the value differs from the current
        /// one, and returns true even when nothing was written.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }
            // For example, setting Read to true while it is already true returns true without
            // calling the setter.
            if (Meta.Meta.StructureRight.Read.Match(index))
            {
                var oldValue = StructureRight.Read;
                var newValue = (bool)value;
                if (oldValue != newValue)
                {
                    StructureRight.Read = (bool)value;
                }
                return true;
            }
            if (Meta.Meta.StructureRight.ReadWrite.Match(index))
            {
                var oldValue = StructureRight.ReadWrite;
                var newValue = (bool)value;
                if (oldValue != newValue)
                {
                    StructureRight.ReadWrite = (bool)value;
                }
                return true;
            }
            if (Meta.Meta.StructureRight.CreatingDeleting.Match(index))
            {
                var oldValue = StructureRight.CreatingDeleting;
                var newValue = (bool)value;
                if (oldValue != newValue)
                {
                    StructureRight.CreatingDeleting = (bool)value;
                }
                return true;
            }
            // Read-only members and unknown indices end here with false.
            return false;
        }

        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);
            // The cases use nameof on the API interface, so each string follows any rename of that
            // interface property. A name with no case adds nothing beyond the base handling.
            switch (propertyName)
            {
                case nameof(global::Welletec.Polynom.Api.IStructureRight.Read):
                    EnqueuePropertyEvent(Meta.Meta.StructureRight.Read);
                    break;
                case nameof(global::Welletec.Polynom.Api.IStructureRight.ReadWrite):
                    EnqueuePropertyEvent(Meta.Meta.StructureRight.ReadWrite);
                    break;
                case nameof(global::Welletec.Polynom.Api.IStructureRight.CreatingDeleting):
                    EnqueuePropertyEvent(Meta.Meta.StructureRight.CreatingDeleting);
                    break;
                case nameof(global::Welletec.Polynom.Api.IStructureRight.Subject):
                    EnqueuePropertyEvent(Meta.Meta.StructureRight.Subject);
                    break;
                case nameof(global::Welletec.Polynom.Api.IStructureRight.CanChangeRead):
                    EnqueuePropertyEvent(Meta.Meta.StructureRight.CanChangeRead);
                    break;
                case nameof(global::Welletec.Polynom.Api.IStructureRight.CanChangeReadWrite):
                    EnqueuePropertyEvent(Meta.Meta.StructureRight.CanChangeReadWrite);
                    break;
                case nameof(global::Welletec.Polynom.Api.IStructureRight.CanChangeCreatingDeleting):
                    EnqueuePropertyEvent(Meta.Meta.StructureRight.CanChangeCreatingDeleting);
                    break;
                case nameof(global::Welletec.Polynom.Api.IStructureRight.IsOverriddenByReferenceAdministratorRight):
                    EnqueuePropertyEvent(Meta.Meta.StructureRight.IsOverriddenByReferenceAdministratorRight);
                    break;
            }
        }
    }
}
