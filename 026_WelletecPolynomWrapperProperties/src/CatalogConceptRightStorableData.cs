/*
 * Wraps a runtime-model object that stores one access right for a subject: the Read and ReadWrite
 * flags, the BigHash and Hash attributes, and roles to a security container and to the subject
 * role. Static accessors fetch the metaclass from RunTimeModelManagerFactory on each call and pick
 * members from AllMembers by fixed position. Instance properties route values through CoreObject's
 * GetMemberValue and SetMemberValue using those descriptors. The class implements both
 * ICatalogConceptRightStorableData and IStructureConceptRightData.
 */
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Security;
using System;

namespace Welletec.Polynom.Wrapper.Properties
{
    /// <inheritdoc/>
    public class CatalogConceptRightStorableData : CoreObject, ICatalogConceptRightStorableData, IStructureConceptRightData
    {
        
	    /// <inheritdoc/>
	    protected CatalogConceptRightStorableData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.New)
        // ReSharper restore RedundantBaseConstructorCall
            : base(objectManager, cls, identifier, storageType, state)
        {}
        
        /// <inheritdoc/>
        public void Delete()
        {
            // Forwards to the inherited PrivateDelete.
            PrivateDelete();
        }
        
        /// <summary>Получить метакласс</summary>
        public static IRunTimeClass RunTimeClass()
        {
    	    return RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(CatalogConceptRightStorableData)) as IRunTimeClass;
        }

        /// <summary>Роль-атрибут Read</summary>
        public static IRunTimeAttribute AttributeRead
        {
	        // Index order differs from the property order further down. Attributes Read,
	        // ReadWrite, BigHash and Hash take 0 to 3, and roles Security and Subject take 4 and
	        // 5. The indices must follow the metaclass member order, and a wrong kind at an index
	        // gives null from as.
	        get { return RunTimeClass().AllMembers[0] as IRunTimeAttribute; }
        }
        
        /// <summary>Роль-атрибут ReadWrite</summary>
        public static IRunTimeAttribute AttributeReadWrite
        {
	        get { return RunTimeClass().AllMembers[1] as IRunTimeAttribute; }
        }
        
        /// <summary>Роль-атрибут BigHash</summary>
        public static IRunTimeAttribute AttributeBigHash
        {
            get { return RunTimeClass().AllMembers[2] as IRunTimeAttribute; }
        }
        
        /// <summary>Роль-атрибут Hash</summary>
        public static IRunTimeAttribute AttributeHash
        {
            get { return RunTimeClass().AllMembers[3] as IRunTimeAttribute; }
        }
        
        /// <summary>Роль Security</summary>
        public static IRunTimeRole RoleSecurity
        {
	        get { return RunTimeClass().AllMembers[4] as IRunTimeRole; }
        }
        
        /// <summary>Роль Subject</summary>
        public static IRunTimeRole RoleSubject
        {
	        get { return RunTimeClass().AllMembers[5] as IRunTimeRole; }
        }

        /// <inheritdoc/>
        public Guid BigHash
        {
            // Unboxed as Guid, so a stored value of any other type makes the cast throw
            // InvalidCastException. Hash below is unboxed as Int32 in the same way.
            get { return (Guid)GetMemberValue(AttributeBigHash); }
            set { SetMemberValue(AttributeBigHash, value); }
        }

        /// <inheritdoc/>
        public Int32 Hash
        {
            get { return (Int32)GetMemberValue(AttributeHash); }
            set { SetMemberValue(AttributeHash, value); }
        }

        /// <inheritdoc/>
        public Boolean Read
        {
            // Read and ReadWrite are stored as separate attributes, and nothing in this class
            // keeps them consistent with each other.
            get { return (Boolean)GetMemberValue(AttributeRead); }
            set { SetMemberValue(AttributeRead, value); }
        }

        /// <inheritdoc/>
        public Boolean ReadWrite
        {
            get { return (Boolean)GetMemberValue(AttributeReadWrite); }
            set { SetMemberValue(AttributeReadWrite, value); }
        }

        /// <inheritdoc/>
        public IStructureConceptSecurityData Security
        {
            // The role value is cast to IStructureConceptSecurityData. Assigning goes through
            // SetMemberValue with the role descriptor, the same path the attribute values take.
            get { return (IStructureConceptSecurityData)GetMemberValue(RoleSecurity); }
            set { SetMemberValue(RoleSecurity, value); }
        }

        /// <inheritdoc/>
        public IRoleData Subject
        {
            get { return (IRoleData)GetMemberValue(RoleSubject); }
            set { SetMemberValue(RoleSubject, value); }
        }
    }
}
