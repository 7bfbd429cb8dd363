/*
 * Gives typed access to a serial-number record held as a CoreObject. Each property reads or writes
 * through the inherited GetMemberValue and SetMemberValue, keyed by a runtime attribute or role
 * descriptor. The static accessors find those descriptors by fixed position in the runtime class's
 * AllMembers list. Positions 0–3 are the integer attributes and 4–7 are the roles.
 */
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Metamodel;
using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using System;

namespace Welletec.Polynom.Wrapper.Properties
{
    public class SerialNumbersData : Welletec.Polynom.Engine.Core.Entity.Object.CoreObject, ISerialNumbersData
    {
        /// <summary>
        /// Unless told otherwise, a new instance starts as New with storage type Persistent.
        /// </summary>
        protected SerialNumbersData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.New) : base(objectManager, cls, identifier, storageType, state)
        {
        }

        /// <summary>
        /// Deletion is handed to the inherited PrivateDelete, which does the actual work.
        /// </summary>
        public void Delete()
        {
            this.PrivateDelete();
        }

        static public IRunTimeClass RunTimeClass()
        {
            // The classifier registered for this type is looked up again on every call, and no
            // result is cached. The cast fails if that classifier is not a runtime class.
            return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(SerialNumbersData));
        }

        #region Attributes and roles properties
        static public IRunTimeAttribute AttributeVaultNumber
        {
            get
            {
                // Each index must match the member order in the runtime model: vault 0, reference
                // 1, catalog 2, group 3. If that order changes, these properties bind to the wrong
                // member, or the cast throws when the slot holds a role.
                return (IRunTimeAttribute)RunTimeClass().AllMembers[0];
            }
        }

        static public IRunTimeAttribute AttributeReferenceNumber
        {
            get
            {
                return (IRunTimeAttribute)RunTimeClass().AllMembers[1];
            }
        }

        static public IRunTimeAttribute AttributeCatalogNumber
        {
            get
            {
                return (IRunTimeAttribute)RunTimeClass().AllMembers[2];
            }
        }

        static public IRunTimeAttribute AttributeGroupNumber
        {
            get
            {
                return (IRunTimeAttribute)RunTimeClass().AllMembers[3];
            }
        }

        static public IRunTimeRole RoleSerialNumberOwner
        {
            get
            {
                // Roles follow the four attributes, so they start at index 4: owner 4, catalog 5,
                // group 6, reference 7.
                return (IRunTimeRole)RunTimeClass().AllMembers[4];
            }
        }

        static public IRunTimeRole RoleCatalog
        {
            get
            {
                return (IRunTimeRole)RunTimeClass().AllMembers[5];
            }
        }

        static public IRunTimeRole RoleGroup
        {
            get
            {
                return (IRunTimeRole)RunTimeClass().AllMembers[6];
            }
        }

        static public IRunTimeRole RoleReference
        {
            get
            {
                return (IRunTimeRole)RunTimeClass().AllMembers[7];
            }
        }



        public int CatalogNumber
        {
            // This unboxes to int. A null stored value throws NullReferenceException, and a boxed
            // value of another type throws InvalidCastException.
            get { return (int)GetMemberValue(AttributeCatalogNumber); }
            set { SetMemberValue(AttributeCatalogNumber, value); }
        }
        public int GroupNumber
        {
            get { return (int)GetMemberValue(AttributeGroupNumber); }
            set { SetMemberValue(AttributeGroupNumber, value); }
        }
        public int ReferenceNumber
        {
            get { return (int)GetMemberValue(AttributeReferenceNumber); }
            set { SetMemberValue(AttributeReferenceNumber, value); }
        }
        public int VaultNumber
        {
            get { return (int)GetMemberValue(AttributeVaultNumber); }
            set { SetMemberValue(AttributeVaultNumber, value); }
        }





        public IBaseCatalogData? Catalog
        {
            // A null role value passes through as null. A linked object that does not implement
            // IBaseCatalogData throws InvalidCastException.
            get { return (IBaseCatalogData?)GetMemberValue(RoleCatalog); }
            set { SetMemberValue(RoleCatalog, value); }
        }
        public IBaseGroupData? Group
        {
            get { return (IBaseGroupData?)GetMemberValue(RoleGroup); }
            set { SetMemberValue(RoleGroup, value); }
        }
        public IReferenceData? Reference
        {
            get { return (IReferenceData?)GetMemberValue(RoleReference); }
            set { SetMemberValue(RoleReference, value); }
        }
        public ISerialNumberOwnerData? SerialNumberOwner
        {
            get { return (ISerialNumberOwnerData?)GetMemberValue(RoleSerialNumberOwner); }
            // The value, including null, is handed to SetMemberValue unchanged, with no type or
            // null check here.
            set { SetMemberValue(RoleSerialNumberOwner, value); }
        }

        #endregion

    }
}
