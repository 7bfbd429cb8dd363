/*
 * Exposes one stored object's model members as typed C# properties. Each getter and setter passes
 * a runtime member descriptor to the CoreObject base's GetMemberValue or SetMemberValue and casts
 * the result. The static accessors get those descriptors by looking up this type's runtime class
 * through RunTimeModelManagerFactory and picking entries of AllMembers by fixed position, so the
 * positions must follow the model's member order. The stored state is three flags, an int hash, a
 * Guid hash and two links: Security, typed as IStructureSecurityData, and Subject, typed as
 * IRoleData.
 */
using System;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Security;

namespace Welletec.Polynom.Wrapper.Properties
{
    public class CatalogRightStorableData : CoreObject, ICatalogRightStorableData
    {
        /// <summary>
        /// Protected, so only derived types construct it directly; left-out arguments give a
        /// persistent object in the Normal state.
        /// </summary>
        protected CatalogRightStorableData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent,
            Welletec.Polynom.Engine.Common.Interfaces.ObjectState state = Welletec.Polynom.Engine.Common.Interfaces.ObjectState.Normal) : base(objectManager, cls, identifier, storageType, state)
        {
        }
      
        public void Delete()
        {
            // Delete adds no checks of its own and simply forwards to the base's PrivateDelete.
            base.PrivateDelete();
        }
      
        public static IRunTimeClass RunTimeClass()
        {
            // Every Attribute and Role accessor below calls this again, so each property get or
            // set repeats the lookup; the cast assumes the classifier registered for this type is
            // a runtime class.
            return (IRunTimeClass) RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(CatalogRightStorableData));
        }
      
        /// <summary>
        /// Indexes 0 to 6 are bound to the order of AllMembers, so inserting or reordering a model
        /// member shifts them, and a member of the wrong kind at an index fails the cast with an
        /// InvalidCastException.
        /// </summary>
        public static IRunTimeAttribute AttributeCreatingDeleting => (IRunTimeAttribute) RunTimeClass().AllMembers[0];
        public static IRunTimeAttribute AttributeRead => (IRunTimeAttribute) RunTimeClass().AllMembers[1];
        public static IRunTimeAttribute AttributeReadWrite => (IRunTimeAttribute) RunTimeClass().AllMembers[2];
        public static IRunTimeAttribute AttributeHash => (IRunTimeAttribute) RunTimeClass().AllMembers[3];
        public static IRunTimeAttribute AttributeBigHash => (IRunTimeAttribute) RunTimeClass().AllMembers[4];
        public static IRunTimeRole RoleSecurity => (IRunTimeRole) RunTimeClass().AllMembers[5];
        public static IRunTimeRole RoleSubject => (IRunTimeRole) RunTimeClass().AllMembers[6];
      
        public System.Guid BigHash
        {
            // This is an unboxing cast: a null stored value throws, and so does a value of another
            // type. The same holds for the bool and int properties below.
            get => ((System.Guid) this.GetMemberValue(AttributeBigHash));
            set => this.SetMemberValue(AttributeBigHash, (object) value);
        }

        public bool CreatingDeleting
        {
            get => ((bool) this.GetMemberValue(AttributeCreatingDeleting));
            set => this.SetMemberValue(AttributeCreatingDeleting, (object) value);
        }

        public int Hash
        {
            get => ((int) this.GetMemberValue(AttributeHash));
            set => this.SetMemberValue(AttributeHash, (object) value);
        }

        public bool Read
        {
            get => ((bool) this.GetMemberValue(AttributeRead));
            set => this.SetMemberValue(AttributeRead, (object) value);
        }

        public bool ReadWrite
        {
            get => ((bool) this.GetMemberValue(AttributeReadWrite));
            set => this.SetMemberValue(AttributeReadWrite, (object) value);
        }

        public IStructureSecurityData Security
        {
            get => ((IStructureSecurityData) this.GetMemberValue(RoleSecurity));
            set => this.SetMemberValue(RoleSecurity, (object) value);
        }

        public IRoleData Subject
        {
            get => ((IRoleData) this.GetMemberValue(RoleSubject));
            set => this.SetMemberValue(RoleSubject, (object) value);
        }
    }
}
