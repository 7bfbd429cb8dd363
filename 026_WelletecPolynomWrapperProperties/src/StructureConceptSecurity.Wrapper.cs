/*
 * Holds the security for one concept within a structure. SecurityConcept names the concept,
 * StructureSecurity links to an IStructureSecurityData, and Rights holds
 * IStructureConceptRightData entries such as GroupConceptRightStorableData instances. All three
 * properties read through role descriptors that are looked up by position in this type's
 * AllMembers on every access.
 */
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties
{
    public class StructureConceptSecurityData : CoreObject, IStructureConceptSecurityData
    {
        /// <summary>
        /// Protected, so only derived types construct it directly; left-out arguments give a
        /// persistent object in the Normal state.
        /// </summary>
        protected StructureConceptSecurityData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent,
            Welletec.Polynom.Engine.Common.Interfaces.ObjectState state = Welletec.Polynom.Engine.Common.Interfaces.ObjectState.Normal) : base(objectManager, cls, identifier, storageType, state)
        {
        }
      
        public void Delete()
        {
            // Delete simply forwards to the base's PrivateDelete.
            base.PrivateDelete();
        }
      
        public static IRunTimeClass RunTimeClass()
        {
            return (IRunTimeClass) RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(StructureConceptSecurityData));
        }
      
        /// <summary>
        /// Positions 0 to 2 must follow the model's member order; a non-role member at one of them
        /// fails the cast.
        /// </summary>
        public static IRunTimeRole RoleSecurityConcept => (IRunTimeRole) RunTimeClass().AllMembers[0];
        public static IRunTimeRole RoleStructureSecurity => (IRunTimeRole) RunTimeClass().AllMembers[1];
        public static IRunTimeRole RoleRights => (IRunTimeRole) RunTimeClass().AllMembers[2];
      
        /// <summary>
        /// There is no setter, so the collection object can't be replaced through this property,
        /// and the cast assumes the role yields a wrapper collection.
        /// </summary>
        public ICoreObjectWrapperCollection<IStructureConceptRightData> Rights => (ICoreObjectWrapperCollection<IStructureConceptRightData>) this.GetMemberValue(RoleRights);

        public IConceptData SecurityConcept
        {
            get => ((IConceptData) this.GetMemberValue(RoleSecurityConcept));
            set => this.SetMemberValue(RoleSecurityConcept, (object) value);
        }

        public IStructureSecurityData StructureSecurity
        {
            get => ((IStructureSecurityData) this.GetMemberValue(RoleStructureSecurity));
            set => this.SetMemberValue(RoleStructureSecurity, (object) value);
        }
    }
}
