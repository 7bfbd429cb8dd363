/*
 * Follows the same wrapper pattern as CatalogRightStorableData: Read and ReadWrite flags, an int
 * hash, a Guid hash, and Security and Subject links. Each property goes through GetMemberValue or
 * SetMemberValue with a descriptor taken by index from this class's AllMembers. The class also
 * implements IStructureConceptRightData, the element type of StructureConceptSecurityData.Rights.
 * Its Security role points to IStructureConceptSecurityData, so an instance ties a subject's flags
 * to one per-concept security record.
 */
using System;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions;
using Welletec.Polynom.Wrapper.Security;

namespace Welletec.Polynom.Wrapper.Properties
{
    public class GroupConceptRightStorableData : CoreObject, IGroupConceptRightStorableData, IAbleToHaveConflictData, IStructureConceptRightData
    {
        /// <summary>
        /// Protected, so only derived types construct it directly; left-out arguments give a
        /// persistent object in the Normal state.
        /// </summary>
        protected GroupConceptRightStorableData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent,
            Welletec.Polynom.Engine.Common.Interfaces.ObjectState state = Welletec.Polynom.Engine.Common.Interfaces.ObjectState.Normal) : base(objectManager, cls, identifier, storageType, state)
        {
        }
      
        public void Delete()
        {
            // Delete forwards to the base's PrivateDelete with no checks of its own.
            base.PrivateDelete();
        }
      
        public static IRunTimeClass RunTimeClass()
        {
            // Each Attribute and Role accessor below calls this again, so every property access
            // repeats the lookup.
            return (IRunTimeClass) RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(GroupConceptRightStorableData));
        }
      
        /// <summary>
        /// The index order differs from CatalogRightStorableData: here BigHash is 2 and Hash is 3,
        /// and there is no CreatingDeleting flag. Indexes therefore can't be copied between the two
        /// classes.
        /// </summary>
        public static IRunTimeAttribute AttributeRead => (IRunTimeAttribute) RunTimeClass().AllMembers[0];
        public static IRunTimeAttribute AttributeReadWrite => (IRunTimeAttribute) RunTimeClass().AllMembers[1];
        public static IRunTimeAttribute AttributeBigHash => (IRunTimeAttribute) RunTimeClass().AllMembers[2];
        public static IRunTimeAttribute AttributeHash => (IRunTimeAttribute) RunTimeClass().AllMembers[3];
        public static IRunTimeRole RoleSecurity => (IRunTimeRole) RunTimeClass().AllMembers[4];
        public static IRunTimeRole RoleSubject => (IRunTimeRole) RunTimeClass().AllMembers[5];
      
        public System.Guid BigHash
        {
            // This is an unboxing cast, so a null or differently typed stored value throws; the
            // same holds for Hash, Read and ReadWrite.
            get => ((System.Guid) this.GetMemberValue(AttributeBigHash));
            set => this.SetMemberValue(AttributeBigHash, (object) value);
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

        public IStructureConceptSecurityData Security
        {
            // Typed as per-concept security data, where the catalog right class uses
            // IStructureSecurityData.
            get => ((IStructureConceptSecurityData) this.GetMemberValue(RoleSecurity));
            set => this.SetMemberValue(RoleSecurity, (object) value);
        }

        public IRoleData Subject
        {
            get => ((IRoleData) this.GetMemberValue(RoleSubject));
            set => this.SetMemberValue(RoleSubject, (object) value);
        }
    }
}
