using System;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions;
using Welletec.Polynom.Wrapper.Security;

namespace Welletec.Polynom.Wrapper.Properties
{
    /// <sealed-class-generator>false</sealed-class-generator>
    public class GroupRightStorableData : global::Welletec.Polynom.Engine.Core.Entity.Object.CoreObject, global::Welletec.Polynom.Wrapper.Properties.IGroupRightStorableData
    {
        /// <summary>
        /// Initializes a new instance of the Welletec.Polynom.Wrapper.Properties.GroupRightStorableData class.
        /// </summary>
        /// <param name="objectManager">Object manager.</param>
        /// <param name="cls">Runtime model description of the created object.</param>
        /// <param name="identifier">Base object identifier.</param>
        /// <param name="storageType">Storage type.</param>
        /// <param name="state">Lifecycle state.</param>
        protected GroupRightStorableData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = default(CoreObjectStorageType), Welletec.Polynom.Engine.Common.Interfaces.ObjectState state = Welletec.Polynom.Engine.Common.Interfaces.ObjectState.NotLoaded) :
            base(objectManager, cls, identifier, storageType, state)
        {
        }

        /// <summary>
        /// Deletes the object
        /// </summary>
        public void Delete()
        {
            // Deletion goes entirely through the base object's path.
            PrivateDelete();
        }

        /// <summary>
        /// Property defining the object role model
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass RunTimeClass()
        {
            // Positions here are CreatingDeleting 0, Read 1, ReadWrite 2, Hash 3, BigHash 4,
            // Security 5, Subject 6. The properties below are not declared in that order, so a new
            // member must be indexed by its place in the model, not by its place in this file.
            return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(GroupRightStorableData));
        }

        /// <summary>
        /// All object member properties
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeCreatingDeleting => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeClass().AllMembers[0];

        /// <summary>
        /// All object member properties
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeRead => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeClass().AllMembers[1];

        /// <summary>
        /// All object member properties
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeReadWrite => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeClass().AllMembers[2];

        /// <summary>
        /// Число, уникальное для данного объекта безопасности и данного объекта
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeHash => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeClass().AllMembers[3];

        /// <summary>
        /// Значение атрибута в типе хранения машиннозависимых GUID
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeBigHash => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeClass().AllMembers[4];

        /// <summary>
        /// Управляющий справочник
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleSecurity => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[5];

        /// <summary>
        /// Субъект прав
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleSubject => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[6];

        /// <summary>
        /// Значение атрибута в типе хранения машиннозависимых GUID
        /// </summary>
        public System.Guid BigHash
        {
            // Unboxing cast: a null or non-Guid stored value throws instead of reading as
            // Guid.Empty.
            get { return (System.Guid)GetMemberValue(AttributeBigHash);}
            set { SetMemberValue(AttributeBigHash, value);}
        }

        /// <summary>
        /// Право на создание и удаление объекта
        /// </summary>
        public bool CreatingDeleting
        {
            // Unboxing to bool: a null value throws rather than reading as false, so an unset flag
            // does not silently come back as "denied".
            get { return (bool)GetMemberValue(AttributeCreatingDeleting);}
            set { SetMemberValue(AttributeCreatingDeleting, value);}
        }

        /// <summary>
        /// Число, уникальное для данного объекта безопасности и данного объекта
        /// </summary>
        public int Hash
        {
            // Unboxing to int is exact: null, or any boxed numeric type other than int, throws.
            get { return (int)GetMemberValue(AttributeHash);}
            set { SetMemberValue(AttributeHash, value);}
        }

        /// <summary>
        /// Право чтения защищенного объекта
        /// </summary>
        public bool Read
        {
            // Read is its own attribute. Setting it does not change ReadWrite or CreatingDeleting.
            get { return (bool)GetMemberValue(AttributeRead);}
            set { SetMemberValue(AttributeRead, value);}
        }

        /// <summary>
        /// Право изменения защищенного объекта
        /// </summary>
        public bool ReadWrite
        {
            // ReadWrite is stored independently of Read. Nothing in this class switches Read on
            // when ReadWrite is set, or off when it is cleared.
            get { return (bool)GetMemberValue(AttributeReadWrite);}
            set { SetMemberValue(AttributeReadWrite, value);}
        }

        /// <summary>
        /// Управляющий справочник
        /// </summary>
        public IStructureSecurityData Security
        {
            // Security here is IStructureSecurityData, not IReferenceSecurityData as in
            // ReferenceRightData. A stored value of the other type fails at this cast.
            get { return (IStructureSecurityData)GetMemberValue(RoleSecurity);}
            set { SetMemberValue(RoleSecurity, value);}
        }

        /// <summary>
        /// Субъект прав
        /// </summary>
        public Welletec.Polynom.Wrapper.Security.IRoleData Subject
        {
            // A null subject reads back as null. Only a stored value of another type throws.
            get { return (Welletec.Polynom.Wrapper.Security.IRoleData)GetMemberValue(RoleSubject);}
            set { SetMemberValue(RoleSubject, value);}
        }
    }
}
