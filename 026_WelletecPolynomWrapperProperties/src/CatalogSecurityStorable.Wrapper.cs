/*
 * Wraps the stored security record of a catalog: one link to the secured catalog and three
 * collection roles, for rights, security concepts and per-concept security data. All of them are
 * read through role descriptors taken by position from this type's AllMembers. The collection
 * properties have no setter, so the collection objects themselves can't be replaced through them.
 * EnsureRoleSecurityConcept, GetRoleSecurityConcept and RemoveRoleSecurityConcept each act on the
 * link kept for one concept under the SecurityConcept role. That link is typed as
 * IStructureConceptSecurityData, which StructureConceptSecurityData implements.
 */
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties
{
    public class CatalogSecurityStorableData : CoreObject, ICatalogSecurityStorableData
    {
        // Model member names, for rules set by member name.
        public const string SecuritableCatalogRTEName = "SecuritableCatalog";

        /// <summary>
        /// Protected, so only derived types construct it directly; left-out arguments give a
        /// persistent object in the Normal state.
        /// </summary>
        protected CatalogSecurityStorableData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent,
            Welletec.Polynom.Engine.Common.Interfaces.ObjectState state = Welletec.Polynom.Engine.Common.Interfaces.ObjectState.Normal) : base(objectManager, cls, identifier, storageType, state)
        {
        }
      
        public void Delete()
        {
            // Delete is a plain forward to the base's PrivateDelete.
            base.PrivateDelete();
        }
      
        public static IRunTimeClass RunTimeClass()
        {
            return (IRunTimeClass) RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(CatalogSecurityStorableData));
        }
      
        /// <summary>
        /// Positions 0 to 3 must follow the model's member order. Each access repeats the
        /// classifier lookup in RunTimeClass.
        /// </summary>
        public static IRunTimeRole RoleSecurityConcept => (IRunTimeRole) RunTimeClass().AllMembers[0];
        public static IRunTimeRole RoleStructureConceptSecurityData => (IRunTimeRole) RunTimeClass().AllMembers[1];
        public static IRunTimeRole RoleRights => (IRunTimeRole) RunTimeClass().AllMembers[2];
        public static IRunTimeRole RoleSecuritableCatalog => (IRunTimeRole) RunTimeClass().AllMembers[3];
      
        /// <summary>
        /// The getter casts whatever the base returns for this role, so the role must yield a
        /// wrapper collection of rights.
        /// </summary>
        public ICoreObjectWrapperCollection<IStructureRightData> Rights => (ICoreObjectWrapperCollection<IStructureRightData>) this.GetMemberValue(RoleRights);

        public ICatalogWithSecurityData SecuritableCatalog
        {
            get => ((ICatalogWithSecurityData) this.GetMemberValue(RoleSecuritableCatalog));
            set => this.SetMemberValue(RoleSecuritableCatalog, (object) value);
        }

        public ICoreObjectWrapperCollection<IConceptData> SecurityConcept => (ICoreObjectWrapperCollection<IConceptData>) this.GetMemberValue(RoleSecurityConcept);

        /// <summary>
        /// Returns the base's EnsureByRole result for obj under the SecurityConcept role, cast to
        /// the per-concept security type. Unlike RemoveRoleSecurityConcept, it does not test the
        /// result for null.
        /// </summary>
        public IStructureConceptSecurityData EnsureRoleSecurityConcept(IConceptData obj) => (IStructureConceptSecurityData) this.EnsureByRole(RoleSecurityConcept, (ICoreObject) obj);

        public IStructureConceptSecurityData GetRoleSecurityConcept(IConceptData obj) => (IStructureConceptSecurityData) this.GetByRole(RoleSecurityConcept, (ICoreObject) obj);

        public bool RemoveRoleSecurityConcept(IConceptData obj)
        {
            // Only looks up an existing link; a null result means obj has no link, and false is
            // returned with nothing changed.
            IStructureConceptSecurityData ret = (IStructureConceptSecurityData) this.GetByRole(RoleSecurityConcept, (ICoreObject) obj);
            if (ret == null)
                return false;
            ((ICoreObject) ret).PrivateDelete();
            return true;
        }

        public ICoreObjectWrapperCollection<IStructureConceptSecurityData> StructureConceptSecurityData => (ICoreObjectWrapperCollection<IStructureConceptSecurityData>) this.GetMemberValue(RoleStructureConceptSecurityData);
    }
}
