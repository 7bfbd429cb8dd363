/*
 * Proxy for a right object with read and read-write flags tied to a security access subject. Read,
 * ReadWrite and IsOverridden can be set through SendData. Subject,
 * IsOverriddenByReferenceAdministratorRight, CanChangeRead and CanChangeReadWrite are read-only.
 * SetValue fills all seven fields by index, whereas GetValue reports only the three settable
 * flags, and both ask the base class first.
 */
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;

namespace Welletec.Polynom.Api.Objects
{
    internal class StructureConceptRight : ApiObject, IStructureConceptRight
    {
        /// <summary>
        /// Paired with CanChangeRead, which reports whether the flag may change; neither the getter
        /// nor the setter of Read consults it here.
        /// </summary>
        private bool _read;
        private bool _readWrite;
        private bool _isOverridden;
        private ISecurityAccessSubject _subject;
        private bool _isOverriddenByReferenceAdministratorRight;
        private bool _canChangeRead;
        /// <summary>
        /// Like the other CanChange and IsOverriddenBy fields, written only by SetValue and never
        /// reported by GetValue.
        /// </summary>
        private bool _canChangeReadWrite;

        /// <summary>
        /// Конструктор для формирования объекта в процессе
        /// </summary>
        /// <param name="apiObjectMeta">мета-данные класса объекта</param>
        /// <param name="objectId">идентификатор объекта в процессе</param>
        public StructureConceptRight(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
        {
        }

        public bool Read
        {
            get
            {
                return RequestData(Meta.StructureConceptRight.Read, ref _read);
            }
            set
            {
                SendData(Meta.StructureConceptRight.Read, ref _read, value);
            }
        }

        public bool ReadWrite
        {
            get
            {
                return RequestData(Meta.StructureConceptRight.ReadWrite, ref _readWrite);
            }
            set
            {
                SendData(Meta.StructureConceptRight.ReadWrite, ref _readWrite, value);
            }
        }

        public bool IsOverridden
        {
            get
            {
                return RequestData(Meta.StructureConceptRight.IsOverridden, ref _isOverridden);
            }
            set
            {
                SendData(Meta.StructureConceptRight.IsOverridden, ref _isOverridden, value);
            }
        }

        /// <summary>
        /// Read-only reference; SetValue casts to ISecurityAccessSubject, so null is accepted but
        /// an object of another type throws.
        /// </summary>
        public ISecurityAccessSubject Subject
        {
            get
            {
                return RequestData(Meta.StructureConceptRight.Subject, ref _subject);
            }
        }

        public bool IsOverriddenByReferenceAdministratorRight
        {
            get
            {
                return RequestData(Meta.StructureConceptRight.IsOverriddenByReferenceAdministratorRight, ref _isOverriddenByReferenceAdministratorRight);
            }
        }

        public bool CanChangeRead
        {
            get
            {
                return RequestData(Meta.StructureConceptRight.CanChangeRead, ref _canChangeRead);
            }
        }

        public bool CanChangeReadWrite
        {
            get
            {
                return RequestData(Meta.StructureConceptRight.CanChangeReadWrite, ref _canChangeReadWrite);
            }
        }

        /// <summary>
        /// Tries the base first, then each descriptor in turn; false means the index belongs to
        /// none of the seven fields. A null value for any bool field throws on unboxing.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;
            if (Meta.StructureConceptRight.Read.Match(index))
            {
                _read = (bool)value;
                return true;
            }
            if (Meta.StructureConceptRight.ReadWrite.Match(index))
            {
                _readWrite = (bool)value;
                return true;
            }
            if (Meta.StructureConceptRight.IsOverridden.Match(index))
            {
                _isOverridden = (bool)value;
                return true;
            }
            if (Meta.StructureConceptRight.Subject.Match(index))
            {
                _subject = (ISecurityAccessSubject)value;
                return true;
            }
            if (Meta.StructureConceptRight.IsOverriddenByReferenceAdministratorRight.Match(index))
            {
                _isOverriddenByReferenceAdministratorRight = (bool)value;
                return true;
            }
            if (Meta.StructureConceptRight.CanChangeRead.Match(index))
            {
                _canChangeRead = (bool)value;
                return true;
            }
            if (Meta.StructureConceptRight.CanChangeReadWrite.Match(index))
            {
                _canChangeReadWrite = (bool)value;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Exposes only Read, ReadWrite and IsOverridden; indices of the read-only fields fall
        /// through to false.
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
                return true;
            if (Meta.StructureConceptRight.Read.Match(index))
            {
                value = _read;
                return true;
            }
            if (Meta.StructureConceptRight.ReadWrite.Match(index))
            {
                value = _readWrite;
                return true;
            }
            if (Meta.StructureConceptRight.IsOverridden.Match(index))
            {
                value = _isOverridden;
                return true;
            }
            return false;
        }
    }
}
