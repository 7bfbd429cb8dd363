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
    public class ReferenceRightData : global::Welletec.Polynom.Engine.Core.Entity.Object.CoreObject, global::Welletec.Polynom.Wrapper.Properties.IReferenceRightData
    {
        /// <summary>
        /// Initializes a new instance of the Welletec.Polynom.Wrapper.Properties.ReferenceRightData class.
        /// </summary>
        /// <param name="objectManager">Object manager.</param>
        /// <param name="cls">Runtime model description of the created object.</param>
        /// <param name="identifier">Base object identifier.</param>
        /// <param name="storageType">Storage type.</param>
        /// <param name="state">Lifecycle state.</param>
        protected ReferenceRightData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = default(CoreObjectStorageType), Welletec.Polynom.Engine.Common.Interfaces.ObjectState state = Welletec.Polynom.Engine.Common.Interfaces.ObjectState.NotLoaded) :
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
            // Positions in this class are BigHash 0, Hash 1, Security 2, Subject 3.
            // GroupRightStorableData orders the same names differently, so indexes cannot be
            // copied from one class to the other.
            return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(ReferenceRightData));
        }

        /// <summary>
        /// All object member properties
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeBigHash => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeClass().AllMembers[0];

        /// <summary>
        /// All object member properties
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeHash => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeClass().AllMembers[1];

        /// <summary>
        /// All object member properties
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleSecurity => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[2];

        /// <summary>
        /// Субъект прав
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleSubject => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[3];

        /// <summary>
        /// Значение атрибута в типе хранения машиннозависимых GUID
        /// </summary>
        public System.Guid BigHash
        {
            // Unboxing cast: a null or non-Guid stored value throws instead of reading as
            // Guid.Empty.
            get { return (System.Guid)GetMemberValue(AttributeBigHash);}
            // The Guid is boxed on the way in, so the getter's unboxing matches what was written
            // here.
            set { SetMemberValue(AttributeBigHash, value);}
        }

        /// <summary>
        /// Уникальное в рамках справочника числовое значение
        /// </summary>
        public int Hash
        {
            // Unboxing to int is exact: null throws NullReferenceException, and a boxed long or
            // short throws InvalidCastException instead of converting.
            get { return (int)GetMemberValue(AttributeHash);}
            set { SetMemberValue(AttributeHash, value);}
        }

        /// <summary>
        /// Управляющий справочник
        /// </summary>
        public IReferenceSecurityData Security
        {
            // Reference cast: null passes through, and only a value of another type throws.
            get { return (IReferenceSecurityData)GetMemberValue(RoleSecurity);}
            set { SetMemberValue(RoleSecurity, value);}
        }

        /// <summary>
        /// Субъект прав
        /// </summary>
        public Welletec.Polynom.Wrapper.Security.IRoleData Subject
        {
            // A null subject reads back as null; callers must handle that case.
            get { return (Welletec.Polynom.Wrapper.Security.IRoleData)GetMemberValue(RoleSubject);}
            set { SetMemberValue(RoleSubject, value);}
        }
    }
}
