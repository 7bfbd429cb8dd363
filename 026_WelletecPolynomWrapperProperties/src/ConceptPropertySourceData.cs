/*
 * Exposes a concept-level property source as a typed wrapper over the engine's runtime model; the
 * class declares no fields and passes construction straight to ContractPropertySourceData. A
 * static RunTimeClass lookup fetches the runtime class registered for this exact type. A series of
 * static accessors then pick members of that class by fixed position in AllMembers and cast them
 * to role or attribute interfaces. The one instance member, InPropertySources, hands one of those
 * role descriptors to the inherited GetMemberValue to read a collection of related property
 * sources.
 */
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties
{
    /// <summary>
    /// Implementing IConceptPropertySourceData on top of the contract base lets code that holds the
    /// concept interface reach the same stored object through the inherited member access, plus the
    /// extra role exposed at the end of this class.
    /// </summary>
    public class ConceptPropertySourceData : Welletec.Polynom.Wrapper.Properties.ContractPropertySourceData, Welletec.Polynom.Wrapper.Properties.IConceptPropertySourceData
    {
        /// <summary>
        /// Protected, so only this class or a derived one can call it. All arguments go unchanged
        /// to the base constructor. When omitted, storageType is the enum's default value and state
        /// is Unchanged, so a caller that passes neither gets an object marked as not yet modified.
        /// </summary>
        protected ConceptPropertySourceData(Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectManager objectManager, Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass cls, Welletec.Polynom.Engine.Common.Identificable.CoreObjectIdentifier identifier, Welletec.Polynom.Engine.Core.Entity.CoreObjectStorageType storageType = default(Welletec.Polynom.Engine.Core.Entity.CoreObjectStorageType), Welletec.Polynom.Engine.Common.Interfaces.ObjectState state = Welletec.Polynom.Engine.Common.Interfaces.ObjectState.Unchanged)
            : base(objectManager, cls, identifier, storageType, state)
        {
        }

        /// <summary>
        /// The new modifier hides a base-class static member with the same name. Because this
        /// version passes typeof(ConceptPropertySourceData), the accessors below read this class's
        /// member list rather than the base class's list. Calling the base version would return a
        /// different descriptor whose positions need not match the indices used here.
        /// </summary>
        public static new Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass RunTimeClass()
        {
            // The factory result is cast to IRunTimeClass, so if the classifier registered for
            // this type is not a runtime class, the cast throws InvalidCastException on every
            // accessor in this file.
            return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass)Welletec.Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(ConceptPropertySourceData));
        }

        #region Members

        /// <summary>
        /// Each accessor in this region calls RunTimeClass() again on every read and indexes
        /// AllMembers by a hard-coded position, here 0. The positions 0 to 37 must line up with the
        /// member order of the runtime class. If that order changes, an accessor either returns a
        /// different member or throws InvalidCastException when the role/attribute kind no longer
        /// matches.
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RolePropDef
        {
            get
            {
                // A cast to IRunTimeRole that meets an attribute at this position throws instead
                // of returning null.
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[0];
            }
        }

        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleDirectPropValueData
        {
            get
            {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[1];
            }
        }

        /// <summary>
        /// Position 2 is read as an attribute, not a role. Roles and attributes are interleaved in
        /// AllMembers, so each accessor's declared interface must match the kind stored at its
        /// index.
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeId
        {
            get
            {
                // A mismatch between the cast type and the member at index 2 surfaces only at
                // runtime, on first access.
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeClass().AllMembers[2];
            }
        }

        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleComparingConditionDefinitionEnd
        {
            get
            {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[3];
            }
        }

        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleComparingConditionDefinitionPropertyQualifier
        {
            get
            {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[4];
            }
        }

        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RolePropValueOwnerImpl
        {
            get
            {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[5];
            }
        }

        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RolePropertyImplementationData
        {
            get
            {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[6];
            }
        }

        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleStructureItemTableSettings
        {
            get
            {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[7];
            }
        }

        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleTableColumnDefinitionData
        {
            get
            {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[8];
            }
        }

        /// <summary>
        /// Index 9 comes after the run of roles at 3 to 8. Inserting a member anywhere earlier in
        /// the runtime class shifts this and every later index by one.
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeAbsoluteCode
        {
            get
            {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeClass().AllMembers[9];
            }
        }

        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RolePersistentSubscribers
        {
            get
            {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[10];
            }
        }

        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RolePersistentSubscriptionData
        {
            get
            {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[11];
            }
        }

        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleFormulaAppointer
        {
            get
            {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[12];
            }
        }

        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleAppointedFormulaData
        {
            get
            {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[13];
            }
        }

        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleInPropertyConditions
        {
            get
            {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[14];
            }
        }

        /// <summary>
        /// Indices 15 through 19 form a consecutive block of attributes. Adding or removing any one
        /// of them changes the position of every role from index 20 onward.
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeOptions
        {
            get
            {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeClass().AllMembers[15];
            }
        }

        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributePosition
        {
            get
            {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeClass().AllMembers[16];
            }
        }

        /// <summary>
        /// Index 17 sits between two other attributes. Reordering those attributes swaps which
        /// value this accessor returns without causing any cast failure, because all three share
        /// the IRunTimeAttribute kind.
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeAbsCodeHash
        {
            get
            {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeClass().AllMembers[17];
            }
        }

        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeDisplayName
        {
            get
            {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeClass().AllMembers[18];
            }
        }

        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeIsNameManuallySet
        {
            get
            {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeClass().AllMembers[19];
            }
        }

        /// <summary>
        /// Indices 20 and 21 are a pair of roles, with a second, separately named pair at 22 and
        /// 23. Each name maps to its own index, so the paired names must not be swapped when the
        /// member list is edited.
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleContainingItem
        {
            get
            {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[20];
            }
        }

        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleNestedItem
        {
            get
            {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[21];
            }
        }

        /// <summary>
        /// The underscored name is used exactly as it stands; only its position, 22, ties it to a
        /// runtime member.
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleNestedContractPropertySourceWrapperData_NestedItem
        {
            get
            {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[22];
            }
        }

        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleNestedContractPropertySourceWrapperData_ContainingItem
        {
            get
            {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[23];
            }
        }

        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleInnerMeasureUnit
        {
            get
            {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[24];
            }
        }

        /// <summary>
        /// Indices 25 through 37 are all roles. A mistake here is silent: a wrong index still
        /// passes the IRunTimeRole cast and returns another role.
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleConceptManager
        {
            get
            {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[25];
            }
        }

        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleContract
        {
            get
            {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[26];
            }
        }

        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RolePropertySource
        {
            get
            {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[27];
            }
        }

        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RolePropValueOwner
        {
            get
            {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[28];
            }
        }

        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleContractPropValueData
        {
            get
            {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[29];
            }
        }

        /// <summary>
        /// Position 30 is read like its neighbours, with a fresh classifier lookup followed by an
        /// index and a cast.
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleUniqueValues
        {
            get
            {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[30];
            }
        }

        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleFormulaOwner
        {
            get
            {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[31];
            }
        }

        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleOwnerFormulaData
        {
            get
            {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[32];
            }
        }

        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleElementFactoryTable
        {
            get
            {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[33];
            }
        }

        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleElementFactoryTableContractPropertySource
        {
            get
            {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[34];
            }
        }

        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleElementFactory
        {
            get
            {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[35];
            }
        }

        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleElementFactoryContractPropertySource
        {
            get
            {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[36];
            }
        }

        /// <summary>
        /// Index 37 is the highest position used. It is also the only role this class reads through
        /// an instance property (InPropertySources), so moving it would break both this accessor
        /// and that property.
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleInPropertySources
        {
            get
            {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[37];
            }
        }

        /// <summary>
        /// Reads the collection behind the role at index 37. The property takes its value from the
        /// inherited GetMemberValue and adds no logic of its own.
        /// </summary>
        public Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IPropertySourceData> InPropertySources
        {
            get
            {
                // The explicit cast turns the untyped member value into a collection of
                // IPropertySourceData wrappers. A null value stays null after the cast. A non-null
                // value of another type throws InvalidCastException.
                return (Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IPropertySourceData>)GetMemberValue(RoleInPropertySources);
            }
        }

        #endregion
    }
}
