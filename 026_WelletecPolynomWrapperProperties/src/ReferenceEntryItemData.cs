/*
 * Typed wrapper for a runtime-model object of class ReferenceEntryItemData that holds an Id
 * attribute and the roles Entry and EntryReference. Static descriptors resolve the runtime class
 * by type and select members by position in AllMembers: Id at 0, EntryReference at 1 and Entry at
 * 2. Instance properties read and write through the inherited GetMemberValue and SetMemberValue
 * using those descriptors. Delete lets users of this type call the base PrivateDelete.
 */
using System;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;

namespace Welletec.Polynom.Wrapper.Properties
{
    public class ReferenceEntryItemData : CoreObject, IReferenceEntryItemData
    {
        /// <summary>
        /// By default the object already exists and is stored persistently; callers can override
        /// both the storage type and the state.
        /// </summary>
        protected ReferenceEntryItemData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Exist)
            : base(objectManager, cls, identifier, storageType, state)
        {
        }

        // Class ReferenceEntryItemData.
        public static IRunTimeClass RunTimeClass()
        {
            return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(ReferenceEntryItemData));
        }

        // Attribute Id.
        public static IRunTimeAttribute AttributeId
        {
            get
            {
                return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[0]; // 'Id'.
            }
        }

        // Strong role EntryReference.
        public static IRunTimeRole RoleEntryReference
        {
            get
            {
                // Position 1 holds this role even though its property is declared after Entry,
                // because only the model's member order counts, not the order of declarations in
                // this file.
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[1]; // 'EntryReference'.
            }
        }

        // Strong role Entry.
        public static IRunTimeRole RoleEntry
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[2]; // 'Entry'.
            }
        }

        public Guid Id
        {
            get
            {
                return (Guid)GetMemberValue(AttributeId);
            }
            set
            {
                SetMemberValue(AttributeId, value);
            }
        }

        public IReferenceEntryData Entry
        {
            get
            {
                // The reference cast throws if the stored value has another type, while a null
                // value passes through as null.
                return (IReferenceEntryData)GetMemberValue(RoleEntry);
            }
            set
            {
                SetMemberValue(RoleEntry, value);
            }
        }

        public IReferenceData EntryReference
        {
            get
            {
                return (IReferenceData)GetMemberValue(RoleEntryReference);
            }
            set
            {
                SetMemberValue(RoleEntryReference, value);
            }
        }

        /// <summary>
        /// Public entry point to the inherited PrivateDelete; what deletion does is decided in
        /// CoreObject.
        /// </summary>
        public void Delete()
        {
            PrivateDelete();
        }
    }
}
