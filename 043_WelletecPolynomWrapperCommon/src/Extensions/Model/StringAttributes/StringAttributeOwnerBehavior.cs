/*
 * Implements the string-attribute logic shared by owner objects. It finds an owner's attribute by
 * name and attaches new attributes by setting their owner link. It assigns a value by replacing
 * the existing attribute, and it checks that a name/value pair is held by no other owner. The
 * attribute collection comes lazily from the members factory.
 */
using System;
using System.Linq;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Exceptions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.StringAttributes
{
    public class StringAttributeOwnerBehavior : IStringAttributeOwnerBehavior
    {
        private readonly IStringAttributeOwner _owner;
        private readonly IMembersFactory _membersFactory;
        private readonly ICommonModelRegistry _commonModelRegistry;

        public StringAttributeOwnerBehavior(IStringAttributeOwner owner, ICommonModelRegistry commonModelRegistry)
        {
            _owner = owner;
            _membersFactory = commonModelRegistry.MembersFactory;
            _commonModelRegistry = commonModelRegistry;
        }

        /// <summary>
        /// Cache slot passed by ref to the members factory; the weak reference does not keep the
        /// collection member alive.
        /// </summary>
        private WeakReference<IStoredCollectionMember<IStringAttribute>> _stringAttributesMember;

        public IStringAttribute GetAssignedStringAttribute(string attributeName)
        {
            // Returns the first match by ordinal, case-sensitive name comparison, or null when the
            // owner has no such attribute.
            return _owner.StringAttributes.FirstOrDefault(t => t.AttributeName == attributeName);
        }

        public void AddStringAttribute(IStringAttribute attribute)
        {
            attribute.StringAttributeOwner = _owner;
        }

        /// <summary>
        ///     Назначает строковый атрибут добавляя или меняя деталь
        /// </summary>
        public bool AssignStringAttribute(ICommonModelRegistry commonModelRegistry, string attributeName, string value)
        {
            // Permanent objects can't be changed, so this throws before any lookup.
            if (_owner.StorageType == CoreObjectStorageType.Permanent)
            {
                throw new ChangePermanentObjectException();
            }

            var assignedAttr = GetAssignedStringAttribute(attributeName);
            // Returns false when nothing changes. Example: assigning "A" twice creates the
            // attribute once and returns false the second time. Assigning "" afterwards deletes it
            // and returns true.
            if (assignedAttr is not null && assignedAttr.Value == value)
            {
                return false;
            }

            if (string.IsNullOrEmpty(value))
            {
                if (assignedAttr == null)
                {
                    return false;
                }

                assignedAttr.Delete();
                return true;
            }

            // A value is changed by deleting the old attribute and attaching a newly created one,
            // not by editing it in place.
            assignedAttr?.Delete();
            var attr = commonModelRegistry.CreateStringAttribute(attributeName, value);
            _owner.AddStringAttribute(attr);
            return true;
        }

        /// <summary>
        ///     Проверяет установлен ли строковый атрибут для другого объекта
        /// </summary>
        public void CheckAssignedStringAttributeUnique(ICommonModelRegistry commonModelRegistry, string attributeName, string value)
        {
            var prevOwner = commonModelRegistry.GetStringAttribute(attributeName, value)?.StringAttributeOwner;
            // Owners are compared by their underlying data, so another wrapper around this same
            // owner passes. The check also passes when no attribute exists or this owner holds it.
            if (prevOwner is not null && prevOwner.Data != _owner.Data)
            {
                throw new CodificationException(string.Format(StringResources.CodeableApiObjRequirementForCodeValueIsViolated, value));
            }
        }

        public IModelCollection<IStringAttribute> StringAttributes => _membersFactory.EnsureStoredCollectionMember(ref _stringAttributesMember, _owner.Data.StringAttributes, _owner, "StringAttributes").Collection;
    }
}
