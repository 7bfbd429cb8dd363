namespace Welletec.Polynom.Wrapper.Properties {
    using System.Linq;
    using Welletec.Polynom.Engine.Common.Identificable;
    using Welletec.Polynom.Engine.Common.Interfaces;
    using Welletec.Polynom.Engine.Core.Entity;
    using Welletec.Polynom.Engine.Core.Entity.Object;
    using Welletec.Polynom.Engine.Core.Interfaces;
    using Welletec.Polynom.Engine.Runtimemodel.Classes;
    using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
    
    
    /// <summary>
    /// <para>'Welletec.Polynom.Constructions::Data::ContractPropertySource' class, represents the class 'Data::ContractPropertySource::NestedContractPropertySource'.</para>
    /// </summary>
    public class NestedContractPropertySourceWrapperData : CoreObject, INestedContractPropertySourceWrapperData {
        
        /// <summary>
        /// The constructor is protected, so outside code cannot create this wrapper directly. The
        /// state defaults to Modifiable unless a caller passes another.
        /// </summary>
        protected NestedContractPropertySourceWrapperData(
                    ICoreObjectManager objectManager, 
                    IRunTimeClass cls, 
                    CoreObjectIdentifier identifier, 
                    CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, 
                    ObjectState state = Welletec.Polynom.Engine.Common.Interfaces.ObjectState.Modifiable) : 
                base(objectManager, cls, identifier, storageType, state) {
        }
        
        /// <summary>
        /// <para>Delete the object.</para>
        /// </summary>
        public void Delete() {
            // This is the public entry to the base class's delete for this object.
            base.PrivateDelete();
        }
        
        /// <summary>
        /// <para>Returns runtime role, referring to a 'Data::ContractPropertySource::NestedContractPropertySource::FormulaAppointer' association's member.</para>
        /// </summary>
        public static IRunTimeRole RoleFormulaAppointer {
            get {
                // Each role is taken by its position in AllMembers, so indexes 0 to 4 must follow
                // the member order of the run-time class. If that order changes, these casts fail
                // or hand back a different role.
                return (IRunTimeRole)NestedContractPropertySourceWrapperData.RunTimeClass().AllMembers[0];
            }
        }
        
        /// <summary>
        /// <para>Returns runtime role, referring to a 'Data::ContractPropertySource::NestedContractPropertySource::AppointedFormulaData' association's member.</para>
        /// </summary>
        public static IRunTimeRole RoleAppointedFormulaData {
            get {
                // Index 1 has to stay the AppointedFormulaData member, in line with the ordering
                // rule on RoleFormulaAppointer.
                return (IRunTimeRole)NestedContractPropertySourceWrapperData.RunTimeClass().AllMembers[1];
            }
        }
        
        /// <summary>
        /// <para>Returns runtime role, referring to a 'Data::ContractPropertySource::NestedContractPropertySource::InPropertyConditions' association's member.</para>
        /// </summary>
        public static IRunTimeRole RoleInPropertyConditions {
            get {
                // Index 2 has to stay the InPropertyConditions member.
                return (IRunTimeRole)NestedContractPropertySourceWrapperData.RunTimeClass().AllMembers[2];
            }
        }
        
        /// <summary>
        /// <para>Returns runtime role, referring to a 'Data::ContractPropertySource::NestedContractPropertySource::NestedItem' association's member.</para>
        /// </summary>
        public static IRunTimeRole RoleNestedItem {
            get {
                // Index 3 has to stay the NestedItem member.
                return (IRunTimeRole)NestedContractPropertySourceWrapperData.RunTimeClass().AllMembers[3];
            }
        }
        
        /// <summary>
        /// <para>Returns runtime role, referring to a 'Data::ContractPropertySource::NestedContractPropertySource::ContainingItem' association's member.</para>
        /// </summary>
        public static IRunTimeRole RoleContainingItem {
            get {
                // Index 4 has to stay the ContainingItem member.
                return (IRunTimeRole)NestedContractPropertySourceWrapperData.RunTimeClass().AllMembers[4];
            }
        }
        
        /// <summary>
        /// <para>Returns run-time class, corresponding to 'Data::ContractPropertySource::NestedContractPropertySource' class.</para>
        /// </summary>
        public static IRunTimeClass RunTimeClass() {
            // This is resolved from this type on every call, so each role getter above looks the
            // class up again each time it is read.
            return ((IRunTimeClass)(RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(NestedContractPropertySourceWrapperData))));
        }
        
        /// <summary>
        /// <para>Returns a collection of 'Data::ContractPropertySource::NestedContractPropertySource::AppointedFormulaData' objects of the 'Data::ContractPropertySource::NestedContractPropertySource::FormulaAppointer', 
        /// that satisfy the corresponding role constraints and conditions.</para>
        /// </summary>
        public ICoreObjectWrapperCollection<IAppointedFormulaData> AppointedFormulaData {
            // This wrapper offers no setter here. Entries are added and removed through
            // EnsureRoleFormulaAppointer and RemoveRoleFormulaAppointer.
            get {
                return ((ICoreObjectWrapperCollection<IAppointedFormulaData>)(this.GetMemberValue(RoleAppointedFormulaData)));
            }
        }
        
        /// <summary>
        /// <para>Getter and Setter for the corresponding object from the 'Data::ContractPropertySource::NestedContractPropertySource::ContainingItem' role.</para>
        /// </summary>
        public IContractPropertySourceData ContainingItem {
            get {
                return ((IContractPropertySourceData)(this.GetMemberValue(RoleContainingItem)));
            }
            set {
                // The value, null included, is passed straight to SetMemberValue; this wrapper
                // adds no check of its own.
                this.SetMemberValue(RoleContainingItem, value);
            }
        }
        
        /// <summary>
        /// <para>Returns a collection of 'Data::ContractPropertySource::NestedContractPropertySource::AppointedFormulaData::FormulaAppointer' objects of the 'Data::ContractPropertySource::NestedContractPropertySource::AppointedFormulaData', 
        /// that satisfy the corresponding role constraints and conditions.</para>
        /// </summary>
        public ICoreObjectWrapperCollection<IFormulaAppointerData> FormulaAppointer {
            get {
                return ((ICoreObjectWrapperCollection<IFormulaAppointerData>)(this.GetMemberValue(RoleFormulaAppointer)));
            }
        }
        
        /// <summary>
        /// <para>Ensures 'Data::ContractPropertySource::NestedContractPropertySource::AppointedFormulaData' class object in the 'Data::ContractPropertySource::NestedContractPropertySource::FormulaAppointer' role, 
        ///         if it exists, or creates a new one, if it doesn't exists.
        /// </para>
        /// </summary>
        /// <param name="obj">
        /// <para>An object, that is acceptable by the corresponding member role.</para>
        /// </param>
        /// <returns>
        /// <para>An ensured or a newly created object.</para>
        /// </returns>
        public IAppointedFormulaData EnsureRoleFormulaAppointer(IFormulaAppointerData obj) {
            // Unlike GetRoleFormulaAppointer, this may create a new object. Use the getter when a
            // missing entry must stay missing.
            return ((IAppointedFormulaData)(this.EnsureByRole(RoleFormulaAppointer, obj)));
        }
        
        /// <summary>
        /// <para>Gets 'Data::ContractPropertySource::NestedContractPropertySource::AppointedFormulaData' class object from the 'Data::ContractPropertySource::NestedContractPropertySource::FormulaAppointer', if it exists, 
        ///         or returns 'null'.
        /// </para>
        /// </summary>
        /// <param name="obj">
        /// <para>An object, that is acceptable by the corresponding member role.</para>
        /// </param>
        /// <returns>
        /// <para>Appropriate role member object or 'null'.</para>
        /// </returns>
        public IAppointedFormulaData GetRoleFormulaAppointer(IFormulaAppointerData obj) {
            // This is a lookup only. A null result means no appointed object exists for this
            // appointer.
            return ((IAppointedFormulaData)(this.GetByRole(RoleFormulaAppointer, obj)));
        }
        
        /// <summary>
        /// <para>Removes 'Data::ContractPropertySource::NestedContractPropertySource::AppointedFormulaData' class object from the 'Data::ContractPropertySource::NestedContractPropertySource::FormulaAppointer', if it exists.</para>
        /// </summary>
        /// <param name="obj">
        /// <para>An object, that is acceptable by the corresponding member role.</para>
        /// </param>
        /// <returns>
        /// <para>'"true"' if the object removed, '"false"' in other cases.</para>
        /// </returns>
        public bool RemoveRoleFormulaAppointer(IFormulaAppointerData obj) {
            // A lookup is used here rather than EnsureByRole, so removing an appointer that has no
            // object creates nothing and returns false.
            IAppointedFormulaData ret = ((IAppointedFormulaData)(this.GetByRole(RoleFormulaAppointer, obj)));
            if ((ret == null)) {
                return false;
            }
            // This deletes the whole appointed object found for the appointer, not only its link
            // to this source.
            ret.PrivateDelete();
            return true;
        }
        
        /// <summary>
        /// <para>Returns a collection of 'Data::ContractPropertySource::NestedContractPropertySource::ListedConditionObject' objects of the 'Data::ContractPropertySource::NestedContractPropertySource::InPropertyConditions', 
        /// that satisfy the corresponding role constraints and conditions.</para>
        /// </summary>
        public ICoreObjectWrapperCollection<ISimpleConditionData> InPropertyConditions {
            get {
                return ((ICoreObjectWrapperCollection<ISimpleConditionData>)(this.GetMemberValue(RoleInPropertyConditions)));
            }
        }
        
        /// <summary>
        /// <para>Getter and Setter for the corresponding object from the 'Data::ContractPropertySource::NestedContractPropertySource::NestedItem' role.</para>
        /// </summary>
        public IContractPropertySourceData NestedItem {
            get {
                return ((IContractPropertySourceData)(this.GetMemberValue(RoleNestedItem)));
            }
            set {
                // The value, null included, is passed straight to SetMemberValue; this wrapper
                // adds no check of its own.
                this.SetMemberValue(RoleNestedItem, value);
            }
        }
    }
}
