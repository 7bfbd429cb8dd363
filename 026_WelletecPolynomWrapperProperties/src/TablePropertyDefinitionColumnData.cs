/*
 * Exposes the runtime-model metadata of a table column data object and gives typed access to its
 * links with table property values. Each static accessor looks up the runtime class registered for
 * this type and takes one entry from its AllMembers list by fixed position, so every accessor
 * depends on the model listing its members in exactly this order. Instance members pass two of
 * those role descriptors to base class helpers (GetMemberValue, EnsureByRole, GetByRole) and cast
 * the untyped results to wrapper interfaces. Removal finds the link object for a given table
 * value, deletes it with PrivateDelete and reports whether a link existed.
 */
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties
{
    /// <summary>
    /// Only the roles at indices 37 and 38 get instance accessors here; the other static
    /// descriptors return metadata only.
    /// </summary>
    public class TablePropertyDefinitionColumnData : ContractPropertySourceData, ITablePropertyDefinitionColumnData
    {
        /// <summary>
        /// Protected, so only derived types can call it directly. When the caller omits them,
        /// storage defaults to Persistent and state to Changed; all arguments go to the base
        /// constructor unchanged.
        /// </summary>
        protected TablePropertyDefinitionColumnData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, Welletec.Polynom.Engine.Common.Interfaces.ObjectState state = Welletec.Polynom.Engine.Common.Interfaces.ObjectState.Changed) : base(objectManager, cls, identifier, storageType, state)
        {
        }

        /// <summary>
        /// The classifier is looked up by Type on every call and is not cached here, so each static
        /// property below repeats this lookup. The cast throws InvalidCastException if the
        /// registered classifier is not an IRunTimeClass.
        /// </summary>
        public static IRunTimeClass RunTimeClass()
        {
            return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(TablePropertyDefinitionColumnData));
        }

        /// <summary>
        /// Members are resolved by position, not by name. For example, this property reads
        /// AllMembers[0]; if the model gained a member ahead of it, every later index would shift
        /// by one, so the casts could throw or silently return the wrong member.
        /// </summary>
        public static IRunTimeRole RolePropDef
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[0];
            }
        }

        public static IRunTimeRole RoleDirectPropValueData
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[1];
            }
        }

        /// <summary>
        /// Roles and attributes share one index sequence, so the cast type must match whatever sits
        /// at that position; index 2 has to be an attribute while indices 0, 1 and 3 have to be
        /// roles.
        /// </summary>
        public static IRunTimeAttribute AttributeId
        {
            get
            {
                return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[2];
            }
        }

        public static IRunTimeRole RoleComparingConditionDefinitionEnd
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[3];
            }
        }

        public static IRunTimeRole RoleComparingConditionDefinitionPropertyQualifier
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[4];
            }
        }

        public static IRunTimeRole RolePropValueOwnerImpl
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[5];
            }
        }

        public static IRunTimeRole RolePropertyImplementationData
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[6];
            }
        }

        public static IRunTimeRole RoleStructureItemTableSettings
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[7];
            }
        }

        public static IRunTimeRole RoleTableColumnDefinitionData
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[8];
            }
        }

        /// <summary>
        /// AttributeAbsoluteCode (index 9) and AttributeAbsCodeHash (index 17) are separate entries
        /// with their own positions.
        /// </summary>
        public static IRunTimeAttribute AttributeAbsoluteCode
        {
            get
            {
                return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[9];
            }
        }

        public static IRunTimeRole RolePersistentSubscribers
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[10];
            }
        }

        public static IRunTimeRole RolePersistentSubscriptionData
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[11];
            }
        }

        public static IRunTimeRole RoleFormulaAppointer
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[12];
            }
        }

        public static IRunTimeRole RoleAppointedFormulaData
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[13];
            }
        }

        public static IRunTimeRole RoleInPropertyConditions
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[14];
            }
        }

        public static IRunTimeAttribute AttributeOptions
        {
            get
            {
                return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[15];
            }
        }

        public static IRunTimeAttribute AttributePosition
        {
            get
            {
                return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[16];
            }
        }

        public static IRunTimeAttribute AttributeAbsCodeHash
        {
            get
            {
                return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[17];
            }
        }

        public static IRunTimeAttribute AttributeDisplayName
        {
            get
            {
                return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[18];
            }
        }

        public static IRunTimeAttribute AttributeIsNameManuallySet
        {
            get
            {
                return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[19];
            }
        }

        public static IRunTimeRole RoleContainingItem
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[20];
            }
        }

        public static IRunTimeRole RoleNestedItem
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[21];
            }
        }

        /// <summary>
        /// This role (index 22) and the ContainingItem variant (index 23) are separate descriptors,
        /// distinct from RoleNestedItem and RoleContainingItem at indices 21 and 20.
        /// </summary>
        public static IRunTimeRole RoleNestedContractPropertySourceWrapperData_NestedItem
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[22];
            }
        }

        public static IRunTimeRole RoleNestedContractPropertySourceWrapperData_ContainingItem
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[23];
            }
        }

        public static IRunTimeRole RoleInnerMeasureUnit
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[24];
            }
        }

        public static IRunTimeRole RoleConceptManager
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[25];
            }
        }

        public static IRunTimeRole RoleContract
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[26];
            }
        }

        public static IRunTimeRole RolePropertySource
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[27];
            }
        }

        public static IRunTimeRole RolePropValueOwner
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[28];
            }
        }

        public static IRunTimeRole RoleContractPropValueData
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[29];
            }
        }

        public static IRunTimeRole RoleUniqueValues
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[30];
            }
        }

        public static IRunTimeRole RoleFormulaOwner
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[31];
            }
        }

        public static IRunTimeRole RoleOwnerFormulaData
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[32];
            }
        }

        public static IRunTimeRole RoleElementFactoryTable
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[33];
            }
        }

        public static IRunTimeRole RoleElementFactoryTableContractPropertySource
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[34];
            }
        }

        public static IRunTimeRole RoleElementFactory
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[35];
            }
        }

        public static IRunTimeRole RoleElementFactoryContractPropertySource
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[36];
            }
        }

        /// <summary>
        /// Index 37 is the role that the TablePropertyValue accessor and the Ensure, Get and Remove
        /// methods below pass to the base helpers.
        /// </summary>
        public static IRunTimeRole RoleTablePropertyValue
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[37];
            }
        }

        /// <summary>
        /// Index 38 is the role read by the TablePropertyValueColumnData collection at the end of
        /// the class.
        /// </summary>
        public static IRunTimeRole RoleTablePropertyValueColumnData
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[38];
            }
        }

        public ICoreObjectWrapperCollection<ITablePropertyValueData> TablePropertyValue
        {
            get
            {
                // The base returns the member value untyped; the cast assumes the value of this
                // role is a wrapper collection of table property values and throws otherwise.
                return (ICoreObjectWrapperCollection<ITablePropertyValueData>)base.GetMemberValue(RoleTablePropertyValue);
            }
        }

        /// <summary>
        /// The base result is cast to ITablePropertyValueColumnData, not to
        /// ITablePropertyValueData. So the object returned is the link between this column and obj,
        /// not obj itself.
        /// </summary>
        public ITablePropertyValueColumnData EnsureRoleTablePropertyValue(ITablePropertyValueData obj)
        {
            // obj is cast to ICoreObject before the call, so an argument that is not an
            // ICoreObject throws InvalidCastException here.
            return (ITablePropertyValueColumnData)base.EnsureByRole(RoleTablePropertyValue, (ICoreObject)obj);
        }

        /// <summary>
        /// Same lookup as EnsureRoleTablePropertyValue but through GetByRole;
        /// RemoveRoleTablePropertyValue reads a null result from this call as meaning no link
        /// exists.
        /// </summary>
        public ITablePropertyValueColumnData GetRoleTablePropertyValue(ITablePropertyValueData obj)
        {
            return (ITablePropertyValueColumnData)base.GetByRole(RoleTablePropertyValue, (ICoreObject)obj);
        }

        public bool RemoveRoleTablePropertyValue(ITablePropertyValueData obj)
        {
            ITablePropertyValueColumnData wrapper = (ITablePropertyValueColumnData)base.GetByRole(RoleTablePropertyValue, (ICoreObject)obj);
            // A missing link is reported by returning false, not by throwing, so callers can call
            // remove without checking first.
            if (wrapper == null)
            {
                return false;
            }
            ((ICoreObject)wrapper).PrivateDelete();
            return true;
        }

        public ICoreObjectWrapperCollection<ITablePropertyValueColumnData> TablePropertyValueColumnData
        {
            get
            {
                // This yields the link objects, while the TablePropertyValue property above yields
                // the table values reached through the role at index 37.
                return (ICoreObjectWrapperCollection<ITablePropertyValueColumnData>)base.GetMemberValue(RoleTablePropertyValueColumnData);
            }
        }
    }
}
