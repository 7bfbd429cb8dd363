/*
 * Presents one element of the Polynom run-time model as a typed object, reading and writing every
 * attribute and association through the inherited member store. Each member is keyed by a run-time
 * descriptor that the static Role* and Attribute* properties fetch by fixed position from the
 * classifier registered for this abstract type. The instance properties pair a descriptor with a
 * cast to the typed value, collection or linked object. Some associations pass through link
 * objects; for these, Ensure, Get and Remove methods take the object at the far end and return or
 * delete the link that joins it to this one, and the links also appear in a separate read-only
 * collection property. The constructor hands all state to the base class and defaults to storage
 * type Persistent and state Normal.
 */
namespace Welletec.Polynom.Wrapper.Properties
{
    using System;
    using Welletec.Polynom.Engine.Common;
    using Welletec.Polynom.Engine.Core;
    using Welletec.Polynom.Engine.Runtimemodel;
    using Welletec.Polynom.Engine.Core.Interfaces;
    using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
    using Welletec.Polynom.Wrapper.Common.Extensions;
    using Welletec.Polynom.Wrapper.Common;
    using Welletec.Polynom.Common.Subscriptions;
    using Welletec.Polynom.Wrapper.Measurements;
    
    
    #region Class Data for ContractPropertySourceData
    /// <summary>Class for support of the contract property source model element.</summary>
    public abstract class ContractPropertySourceData
        : Welletec.Polynom.Engine.Core.Entity.Object.CoreObject
        , Welletec.Polynom.Wrapper.Properties.IContractPropertySourceData
        , ISinglePropertyValueOwnerData
        , ICustomPropertyValueOwnerData
    {
        #region [Constructors]
        /// <summary>Base constructor.</summary>
        protected ContractPropertySourceData(Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectManager objectManager, Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass cls, Welletec.Polynom.Engine.Common.Identificable.CoreObjectIdentifier identifier, Welletec.Polynom.Engine.Core.Entity.CoreObjectStorageType storageType = Welletec.Polynom.Engine.Core.Entity.CoreObjectStorageType.Persistent, Welletec.Polynom.Engine.Common.Interfaces.ObjectState state = Welletec.Polynom.Engine.Common.Interfaces.ObjectState.Normal) : 
                base(objectManager, cls, identifier, storageType, state)
        {
        }
        #endregion [Constructors]
        /// <summary>
        /// Public way to remove this element itself. It only forwards to the inherited
        /// PrivateDelete and adds no steps before or after that call. The Remove methods below make
        /// the same call, but on a link object rather than on this element.
        /// </summary>
        public void Delete()
        {
            PrivateDelete();
        }
        #region [class run-time info]
        /// <summary>Run-time classifier for related model element.</summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass RunTimeClass()
        {
            // Looks up the classifier by typeof(ContractPropertySourceData), so the lookup key is
            // always this abstract base type, whichever derived class is in use. The result is
            // cast to IRunTimeClass here and to IRunTimeClassifier in every accessor below, so the
            // registered object must implement both or a cast throws InvalidCastException. Nothing
            // in this class caches it: every descriptor access calls the factory again.
            return ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass)(Welletec.Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(ContractPropertySourceData))));
        }
        #endregion [class run-time info]
        #region [Roles Properties]
        #region [Role 'PropDef']
        /// <summary>Property-accessor for related run-time role.</summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RolePropDef
        {
            // Every descriptor accessor in this block follows the same pattern, and none holds a
            // field. Each reads AllMembers at a hard-coded index, from 0 here up to 36 for the
            // last role, 37 members in all.
            get
            {
                // Index 0 must be the PropDef role. The mapping holds only while the model's
                // member order matches these numbers. If the order shifts, a property silently
                // reads the wrong member, or the cast to IRunTimeRole or IRunTimeAttribute throws
                // when a role and an attribute trade places.
                return ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)(ContractPropertySourceData.RunTimeClass())).AllMembers[0]));
            }
        }
        #endregion [Role PropDef]
        #region [Role 'DirectPropValueData']
        /// <summary>Property-accessor for related run-time role.</summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleDirectPropValueData
        {
            get
            {
                // Index 1. Its collection, DirectPropValueData, has IDirectPropValueData elements,
                // the same type that EnsureRolePropDef and GetRolePropDef return. So the PropDef
                // role reaches the far end and this role holds the joining links.
                return ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)(ContractPropertySourceData.RunTimeClass())).AllMembers[1]));
            }
        }
        #endregion [Role DirectPropValueData]
        #region [Attribute 'Id']
        /// <summary>Property-accessor for related run-time attribute.</summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeId
        {
            get
            {
                // Index 2, the first of the 7 attributes among the 37 members. The other
                // attributes sit at 9 and at 15 to 19; every other index is a role. The cast here
                // is to IRunTimeAttribute, not IRunTimeRole.
                return ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)(ContractPropertySourceData.RunTimeClass())).AllMembers[2]));
            }
        }
        #endregion [Attribute Id]
        #region [Role 'ComparingConditionDefinitionEnd']
        /// <summary>Property-accessor for related run-time role.</summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleComparingConditionDefinitionEnd
        {
            get
            {
                // Index 3. Ensure and Get on this role return
                // IComparingConditionDefinitionPropertyQualifier, the element type of the
                // collection behind index 4.
                return ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)(ContractPropertySourceData.RunTimeClass())).AllMembers[3]));
            }
        }
        #endregion [Role ComparingConditionDefinitionEnd]
        #region [Role 'ComparingConditionDefinitionPropertyQualifier']
        /// <summary>Property-accessor for related run-time role.</summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleComparingConditionDefinitionPropertyQualifier
        {
            get
            {
                return ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)(ContractPropertySourceData.RunTimeClass())).AllMembers[4]));
            }
        }
        #endregion [Role ComparingConditionDefinitionPropertyQualifier]
        #region [Role 'PropValueOwnerImpl']
        /// <summary>Property-accessor for related run-time role.</summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RolePropValueOwnerImpl
        {
            get
            {
                // Index 5. PropValueOwnerImpl is one of three roles whose far end is
                // IPropertyValueOwnerData; FormulaOwner (31) and PropValueOwner (28) are the
                // others. Each returns a different link type, so the index chosen decides which
                // link a call touches.
                return ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)(ContractPropertySourceData.RunTimeClass())).AllMembers[5]));
            }
        }
        #endregion [Role PropValueOwnerImpl]
        #region [Role 'PropertyImplementationData']
        /// <summary>Property-accessor for related run-time role.</summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RolePropertyImplementationData
        {
            get
            {
                return ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)(ContractPropertySourceData.RunTimeClass())).AllMembers[6]));
            }
        }
        #endregion [Role PropertyImplementationData]
        #region [Role 'StructureItemTableSettings']
        /// <summary>Property-accessor for related run-time role.</summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleStructureItemTableSettings
        {
            get
            {
                // Index 7. The links for this role are typed ITableColumnDefinitionData, the
                // element type of the TableColumnDefinitionData collection at index 8.
                return ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)(ContractPropertySourceData.RunTimeClass())).AllMembers[7]));
            }
        }
        #endregion [Role StructureItemTableSettings]
        #region [Role 'TableColumnDefinitionData']
        /// <summary>Property-accessor for related run-time role.</summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleTableColumnDefinitionData
        {
            get
            {
                return ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)(ContractPropertySourceData.RunTimeClass())).AllMembers[8]));
            }
        }
        #endregion [Role TableColumnDefinitionData]
        #region [Attribute 'AbsoluteCode']
        /// <summary>Property-accessor for related run-time attribute.</summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeAbsoluteCode
        {
            get
            {
                // Index 9, the only attribute between index 2 and index 15.
                return ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)(ContractPropertySourceData.RunTimeClass())).AllMembers[9]));
            }
        }
        #endregion [Attribute AbsoluteCode]
        #region [Role 'PersistentSubscribers']
        /// <summary>Property-accessor for related run-time role.</summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RolePersistentSubscribers
        {
            get
            {
                // Index 10. Its links are IPersistentSubscriptionData, the element type of the
                // PersistentSubscriptionData collection at index 11.
                return ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)(ContractPropertySourceData.RunTimeClass())).AllMembers[10]));
            }
        }
        #endregion [Role PersistentSubscribers]
        #region [Role 'PersistentSubscriptionData']
        /// <summary>Property-accessor for related run-time role.</summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RolePersistentSubscriptionData
        {
            get
            {
                return ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)(ContractPropertySourceData.RunTimeClass())).AllMembers[11]));
            }
        }
        #endregion [Role PersistentSubscriptionData]
        #region [Role 'FormulaAppointer']
        /// <summary>Property-accessor for related run-time role.</summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleFormulaAppointer
        {
            get
            {
                // Index 12. Ensure and Get on this role return IAppointedFormulaData, matching the
                // collection at index 13.
                return ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)(ContractPropertySourceData.RunTimeClass())).AllMembers[12]));
            }
        }
        #endregion [Role FormulaAppointer]
        #region [Role 'AppointedFormulaData']
        /// <summary>Property-accessor for related run-time role.</summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleAppointedFormulaData
        {
            get
            {
                return ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)(ContractPropertySourceData.RunTimeClass())).AllMembers[13]));
            }
        }
        #endregion [Role AppointedFormulaData]
        #region [Role 'InPropertyConditions']
        /// <summary>Property-accessor for related run-time role.</summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleInPropertyConditions
        {
            get
            {
                // Index 14. This role has no Ensure, Get or Remove methods; it is only exposed as
                // the InPropertyConditions collection.
                return ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)(ContractPropertySourceData.RunTimeClass())).AllMembers[14]));
            }
        }
        #endregion [Role InPropertyConditions]
        #region [Attribute 'Options']
        /// <summary>Property-accessor for related run-time attribute.</summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeOptions
        {
            get
            {
                // Index 15 opens a run of five consecutive attributes, indices 15 to 19. Inserting
                // a role inside that run would push every later index off by one.
                return ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)(ContractPropertySourceData.RunTimeClass())).AllMembers[15]));
            }
        }
        #endregion [Attribute Options]
        #region [Attribute 'Position']
        /// <summary>Property-accessor for related run-time attribute.</summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributePosition
        {
            get
            {
                return ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)(ContractPropertySourceData.RunTimeClass())).AllMembers[16]));
            }
        }
        #endregion [Attribute Position]
        #region [Attribute 'AbsCodeHash']
        /// <summary>Property-accessor for related run-time attribute.</summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeAbsCodeHash
        {
            get
            {
                // Index 17. The AbsCodeHash property reads this descriptor and unboxes the value
                // to int.
                return ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)(ContractPropertySourceData.RunTimeClass())).AllMembers[17]));
            }
        }
        #endregion [Attribute AbsCodeHash]
        #region [Attribute 'DisplayName']
        /// <summary>Property-accessor for related run-time attribute.</summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeDisplayName
        {
            get
            {
                return ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)(ContractPropertySourceData.RunTimeClass())).AllMembers[18]));
            }
        }
        #endregion [Attribute DisplayName]
        #region [Attribute 'IsNameManuallySet']
        /// <summary>Property-accessor for related run-time attribute.</summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeIsNameManuallySet
        {
            get
            {
                // Index 19, the last attribute. Every index from 20 to 36 is a role.
                return ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)(ContractPropertySourceData.RunTimeClass())).AllMembers[19]));
            }
        }
        #endregion [Attribute IsNameManuallySet]
        #region [Role 'ContainingItem']
        /// <summary>Property-accessor for related run-time role.</summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleContainingItem
        {
            get
            {
                // Index 20. ContainingItem and NestedItem (21) both have
                // IContractPropertySourceData at the far end and
                // INestedContractPropertySourceWrapperData as the link. So two elements of this
                // same class are joined through one link type, seen from either side.
                return ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)(ContractPropertySourceData.RunTimeClass())).AllMembers[20]));
            }
        }
        #endregion [Role ContainingItem]
        #region [Role 'NestedItem']
        /// <summary>Property-accessor for related run-time role.</summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleNestedItem
        {
            get
            {
                return ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)(ContractPropertySourceData.RunTimeClass())).AllMembers[21]));
            }
        }
        #endregion [Role NestedItem]
        #region [Role 'NestedContractPropertySourceWrapperData_NestedItem']
        /// <summary>Property-accessor for related run-time role.</summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleNestedContractPropertySourceWrapperData_NestedItem
        {
            get
            {
                // Index 22. This collection holds the nesting links seen from the NestedItem side,
                // while index 23 holds them from the ContainingItem side.
                return ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)(ContractPropertySourceData.RunTimeClass())).AllMembers[22]));
            }
        }
        #endregion [Role NestedContractPropertySourceWrapperData_NestedItem]
        #region [Role 'NestedContractPropertySourceWrapperData_ContainingItem']
        /// <summary>Property-accessor for related run-time role.</summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleNestedContractPropertySourceWrapperData_ContainingItem
        {
            get
            {
                return ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)(ContractPropertySourceData.RunTimeClass())).AllMembers[23]));
            }
        }
        #endregion [Role NestedContractPropertySourceWrapperData_ContainingItem]
        #region [Role 'InnerMeasureUnit']
        /// <summary>Property-accessor for related run-time role.</summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleInnerMeasureUnit
        {
            get
            {
                // Index 24, a single-valued role. The InnerMeasureUnit property reads and writes
                // it directly, with no link object in between.
                return ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)(ContractPropertySourceData.RunTimeClass())).AllMembers[24]));
            }
        }
        #endregion [Role InnerMeasureUnit]
        #region [Role 'ConceptManager']
        /// <summary>Property-accessor for related run-time role.</summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleConceptManager
        {
            get
            {
                return ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)(ContractPropertySourceData.RunTimeClass())).AllMembers[25]));
            }
        }
        #endregion [Role ConceptManager]
        #region [Role 'Contract']
        /// <summary>Property-accessor for related run-time role.</summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleContract
        {
            get
            {
                // Index 26, the single-valued Contract role, read and written as one object rather
                // than as a collection.
                return ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)(ContractPropertySourceData.RunTimeClass())).AllMembers[26]));
            }
        }
        #endregion [Role Contract]
        #region [Role 'PropertySource']
        /// <summary>Property-accessor for related run-time role.</summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RolePropertySource
        {
            get
            {
                return ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)(ContractPropertySourceData.RunTimeClass())).AllMembers[27]));
            }
        }
        #endregion [Role PropertySource]
        #region [Role 'PropValueOwner']
        /// <summary>Property-accessor for related run-time role.</summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RolePropValueOwner
        {
            get
            {
                // Index 28. Its links are IContractPropValueData, the element type of the
                // ContractPropValueData collection at index 29.
                return ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)(ContractPropertySourceData.RunTimeClass())).AllMembers[28]));
            }
        }
        #endregion [Role PropValueOwner]
        #region [Role 'ContractPropValueData']
        /// <summary>Property-accessor for related run-time role.</summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleContractPropValueData
        {
            get
            {
                return ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)(ContractPropertySourceData.RunTimeClass())).AllMembers[29]));
            }
        }
        #endregion [Role ContractPropValueData]
        #region [Role 'UniqueValues']
        /// <summary>Property-accessor for related run-time role.</summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleUniqueValues
        {
            get
            {
                // Index 30. This role is only exposed as a read-only collection of
                // IUniqueContractPropertyValueData.
                return ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)(ContractPropertySourceData.RunTimeClass())).AllMembers[30]));
            }
        }
        #endregion [Role UniqueValues]
        #region [Role 'FormulaOwner']
        /// <summary>Property-accessor for related run-time role.</summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleFormulaOwner
        {
            get
            {
                return ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)(ContractPropertySourceData.RunTimeClass())).AllMembers[31]));
            }
        }
        #endregion [Role FormulaOwner]
        #region [Role 'OwnerFormulaData']
        /// <summary>Property-accessor for related run-time role.</summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleOwnerFormulaData
        {
            get
            {
                // Index 32. It holds the IOwnerFormulaData links produced through the FormulaOwner
                // role at index 31.
                return ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)(ContractPropertySourceData.RunTimeClass())).AllMembers[32]));
            }
        }
        #endregion [Role OwnerFormulaData]
        #region [Role 'ElementFactoryTable']
        /// <summary>Property-accessor for related run-time role.</summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleElementFactoryTable
        {
            get
            {
                return ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)(ContractPropertySourceData.RunTimeClass())).AllMembers[33]));
            }
        }
        #endregion [Role ElementFactoryTable]
        #region [Role 'ElementFactoryTableContractPropertySource']
        /// <summary>Property-accessor for related run-time role.</summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleElementFactoryTableContractPropertySource
        {
            get
            {
                // Index 34. It lists the IElementFactoryTableContractPropertySource links of the
                // ElementFactoryTable role at index 33.
                return ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)(ContractPropertySourceData.RunTimeClass())).AllMembers[34]));
            }
        }
        #endregion [Role ElementFactoryTableContractPropertySource]
        #region [Role 'ElementFactory']
        /// <summary>Property-accessor for related run-time role.</summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleElementFactory
        {
            get
            {
                return ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)(ContractPropertySourceData.RunTimeClass())).AllMembers[35]));
            }
        }
        #endregion [Role ElementFactory]
        #region [Role 'ElementFactoryContractPropertySource']
        /// <summary>Property-accessor for related run-time role.</summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleElementFactoryContractPropertySource
        {
            get
            {
                // Index 36, the highest index used. A classifier with fewer than 37 members makes
                // this indexer fail at the first access to this accessor.
                return ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)(ContractPropertySourceData.RunTimeClass())).AllMembers[36]));
            }
        }
        #endregion [Role ElementFactoryContractPropertySource]
        #endregion [Roles Properties]
        #region [Attributes Properties]
        #region [Attribute 'AbsCodeHash'. ]
        /// <summary>
        /// The attribute properties below hold no fields. Each getter fetches the boxed value for
        /// its descriptor and casts it, and each setter passes the value to SetMemberValue
        /// unchanged.
        /// </summary>
        public int AbsCodeHash
        {
            get
            {
                // Unboxes to int. If the stored value is null or boxed as any type other than int,
                // the cast throws, so a value of another numeric width cannot be read through
                // here.
                return ((int)(this.GetMemberValue(ContractPropertySourceData.AttributeAbsCodeHash)));
            }
            set
            {
                // Only this attribute is written. Nothing here reads or updates AbsoluteCode, so
                // keeping the two consistent is up to the callers or to the member store.
                this.SetMemberValue(ContractPropertySourceData.AttributeAbsCodeHash, value);
            }
        }
        #endregion [Attribute AbsCodeHash]
        #region [Attribute 'DisplayName'. ]
        /// <summary>
        /// Plain string attribute. Unlike the value-type properties, a null stored value reads back
        /// as null instead of throwing.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return ((string)(this.GetMemberValue(ContractPropertySourceData.AttributeDisplayName)));
            }
            set
            {
                // Writing DisplayName does not touch IsNameManuallySet. Any code that tracks
                // whether the name was set by hand has to set that flag itself.
                this.SetMemberValue(ContractPropertySourceData.AttributeDisplayName, value);
            }
        }
        #endregion [Attribute DisplayName]
        #region [Attribute 'IsNameManuallySet'. ]
        /// <summary>
        /// Boolean flag stored as a boxed bool. A missing (null) value makes the getter throw
        /// rather than return false.
        /// </summary>
        public bool IsNameManuallySet
        {
            get
            {
                return ((bool)(this.GetMemberValue(ContractPropertySourceData.AttributeIsNameManuallySet)));
            }
            set
            {
                this.SetMemberValue(ContractPropertySourceData.AttributeIsNameManuallySet, value);
            }
        }
        #endregion [Attribute IsNameManuallySet]
        #region [Attribute 'Options'. ]
        /// <summary>
        /// The enum is persisted as a plain int. The getter unboxes to int first and then converts
        /// to ContractPropertySourceOptions, so the stored object must be a boxed int and not a
        /// boxed enum.
        /// </summary>
        public Welletec.Polynom.Wrapper.Properties.ContractPropertySourceOptions Options
        {
            get
            {
                // The cast to the enum does not range-check. A stored int that matches no named
                // ContractPropertySourceOptions value still comes back as that number. For
                // example, 0 stored yields (ContractPropertySourceOptions)0.
                return ((Welletec.Polynom.Wrapper.Properties.ContractPropertySourceOptions)(((int)(this.GetMemberValue(ContractPropertySourceData.AttributeOptions)))));
            }
            set
            {
                // Converts to int before storing, which keeps the stored type consistent with the
                // getter's unboxing. Passing the enum unconverted would box it as the enum type,
                // and the getter's (int) unboxing would then fail.
                this.SetMemberValue(ContractPropertySourceData.AttributeOptions, ((int)(value)));
            }
        }
        #endregion [Attribute Options]
        #region [Attribute 'Position'. ]
        /// <summary>
        /// Integer position, stored and read back as a boxed int. No range or ordering among
        /// sibling elements is enforced in this class.
        /// </summary>
        public int Position
        {
            get
            {
                return ((int)(this.GetMemberValue(ContractPropertySourceData.AttributePosition)));
            }
            set
            {
                this.SetMemberValue(ContractPropertySourceData.AttributePosition, value);
            }
        }
        #endregion [Attribute Position]
        #region [Attribute 'AbsoluteCode'. ]
        /// <summary>
        /// String attribute stored under index 9, read and written without transformation.
        /// </summary>
        public string AbsoluteCode
        {
            get
            {
                return ((string)(this.GetMemberValue(ContractPropertySourceData.AttributeAbsoluteCode)));
            }
            set
            {
                this.SetMemberValue(ContractPropertySourceData.AttributeAbsoluteCode, value);
            }
        }
        #endregion [Attribute AbsoluteCode]
        #region [Attribute 'Id'. ]
        /// <summary>
        /// Identifier attribute, boxed as a Guid. The setter accepts any Guid, including
        /// Guid.Empty, and no uniqueness is checked in this class.
        /// </summary>
        public System.Guid Id
        {
            get
            {
                // Unboxes to System.Guid. A null or differently typed stored value throws here
                // rather than yielding Guid.Empty.
                return ((System.Guid)(this.GetMemberValue(ContractPropertySourceData.AttributeId)));
            }
            set
            {
                this.SetMemberValue(ContractPropertySourceData.AttributeId, value);
            }
        }
        #endregion [Attribute Id]
        #endregion [Attributes Properties]
        #region [AggregationRoles Properties]
        #region [AggregationRole 'AppointedFormulaData'. ]
        /// <summary>
        /// The collection properties have no setter, and the getters return whatever GetMemberValue
        /// supplies cast to the collection interface. A null result stays null, and any other type
        /// throws InvalidCastException.
        /// </summary>
        public ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IAppointedFormulaData> AppointedFormulaData
        {
            get
            {
                // The links reachable through the FormulaAppointer role, read as
                // IAppointedFormulaData.
                return ((ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IAppointedFormulaData>)(this.GetMemberValue(ContractPropertySourceData.RoleAppointedFormulaData)));
            }
        }
        #endregion [AggregationRole AppointedFormulaData]
        #region [AggregationRole 'ComparingConditionDefinitionEnd'. ]
        public ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IComparingConditionDefinitionEndData> ComparingConditionDefinitionEnd
        {
            get
            {
                return ((ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IComparingConditionDefinitionEndData>)(this.GetMemberValue(ContractPropertySourceData.RoleComparingConditionDefinitionEnd)));
            }
        }
        /// <summary>
        /// This and the next two methods form a triad; Ensure and Get differ only in calling
        /// EnsureByRole versus GetByRole. Each takes the far-end object and returns the link object
        /// of this role, cast to IComparingConditionDefinitionPropertyQualifier.
        /// </summary>
        public Welletec.Polynom.Wrapper.Properties.IComparingConditionDefinitionPropertyQualifier EnsureRoleComparingConditionDefinitionEnd(Welletec.Polynom.Wrapper.Properties.IComparingConditionDefinitionEndData obj)
        {
            return ((Welletec.Polynom.Wrapper.Properties.IComparingConditionDefinitionPropertyQualifier)(this.EnsureByRole(ContractPropertySourceData.RoleComparingConditionDefinitionEnd, obj)));
        }
        public Welletec.Polynom.Wrapper.Properties.IComparingConditionDefinitionPropertyQualifier GetRoleComparingConditionDefinitionEnd(Welletec.Polynom.Wrapper.Properties.IComparingConditionDefinitionEndData obj)
        {
            // The result of GetByRole may be null. The Remove method below treats null as "no link
            // for obj", so callers of Get should check for it too.
            return ((Welletec.Polynom.Wrapper.Properties.IComparingConditionDefinitionPropertyQualifier)(this.GetByRole(ContractPropertySourceData.RoleComparingConditionDefinitionEnd, obj)));
        }
        /// <summary>
        /// Returns true only when a link for obj is found and deleted. Neither obj nor this element
        /// is deleted, only the joining link.
        /// </summary>
        public bool RemoveRoleComparingConditionDefinitionEnd(Welletec.Polynom.Wrapper.Properties.IComparingConditionDefinitionEndData obj)
        {
            // The cast runs before the null check, so a non-null result of another type throws
            // InvalidCastException instead of returning false.
            Welletec.Polynom.Wrapper.Properties.IComparingConditionDefinitionPropertyQualifier tempClassMember = ((Welletec.Polynom.Wrapper.Properties.IComparingConditionDefinitionPropertyQualifier)(this.GetByRole(ContractPropertySourceData.RoleComparingConditionDefinitionEnd, obj)));
            if ((tempClassMember == null))
            {
                return false;
            }
            // Deletes the link object found above through its own PrivateDelete, the same call
            // that Delete makes on this element.
            tempClassMember.PrivateDelete();
            return true;
        }
        #endregion [AggregationRole ComparingConditionDefinitionEnd]
        #region [AggregationRole 'ComparingConditionDefinitionPropertyQualifier'. ]
        /// <summary>
        /// Read-only view of the qualifier links created through the
        /// ComparingConditionDefinitionEnd role.
        /// </summary>
        public ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IComparingConditionDefinitionPropertyQualifier> ComparingConditionDefinitionPropertyQualifier
        {
            get
            {
                return ((ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IComparingConditionDefinitionPropertyQualifier>)(this.GetMemberValue(ContractPropertySourceData.RoleComparingConditionDefinitionPropertyQualifier)));
            }
        }
        #endregion [AggregationRole ComparingConditionDefinitionPropertyQualifier]
        #region [AggregationRole 'ConceptManager'. ]
        /// <summary>
        /// Single-valued association. The getter reads one IConceptManagerData, or null when the
        /// stored reference is null.
        /// </summary>
        public Welletec.Polynom.Wrapper.Properties.IConceptManagerData ConceptManager
        {
            get
            {
                return ((Welletec.Polynom.Wrapper.Properties.IConceptManagerData)(this.GetMemberValue(ContractPropertySourceData.RoleConceptManager)));
            }
            set
            {
                // The new reference goes straight to SetMemberValue. Any checks on null or on the
                // object's type happen inside the member store, not here.
                this.SetMemberValue(ContractPropertySourceData.RoleConceptManager, value);
            }
        }
        #endregion [AggregationRole ConceptManager]
        #region [AggregationRole 'ContainingItem'. ]
        /// <summary>
        /// Elements on the containing side of nesting links, typed as this same data interface.
        /// </summary>
        public ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IContractPropertySourceData> ContainingItem
        {
            get
            {
                return ((ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IContractPropertySourceData>)(this.GetMemberValue(ContractPropertySourceData.RoleContainingItem)));
            }
        }
        /// <summary>
        /// Takes a containing element and returns the nesting link between it and this one, cast to
        /// INestedContractPropertySourceWrapperData. The NestedItem triad returns the same link
        /// type from the opposite side.
        /// </summary>
        public Welletec.Polynom.Wrapper.Properties.INestedContractPropertySourceWrapperData EnsureRoleContainingItem(Welletec.Polynom.Wrapper.Properties.IContractPropertySourceData obj)
        {
            return ((Welletec.Polynom.Wrapper.Properties.INestedContractPropertySourceWrapperData)(this.EnsureByRole(ContractPropertySourceData.RoleContainingItem, obj)));
        }
        public Welletec.Polynom.Wrapper.Properties.INestedContractPropertySourceWrapperData GetRoleContainingItem(Welletec.Polynom.Wrapper.Properties.IContractPropertySourceData obj)
        {
            // Uses the ContainingItem role, not NestedItem. Passing an element that is linked only
            // as a nested item goes through a different role and may not find that link.
            return ((Welletec.Polynom.Wrapper.Properties.INestedContractPropertySourceWrapperData)(this.GetByRole(ContractPropertySourceData.RoleContainingItem, obj)));
        }
        /// <summary>
        /// Removing a containing link leaves both elements in place and deletes only the wrapper
        /// joining them. If nothing is found for obj, the result is false.
        /// </summary>
        public bool RemoveRoleContainingItem(Welletec.Polynom.Wrapper.Properties.IContractPropertySourceData obj)
        {
            Welletec.Polynom.Wrapper.Properties.INestedContractPropertySourceWrapperData tempClassMember = ((Welletec.Polynom.Wrapper.Properties.INestedContractPropertySourceWrapperData)(this.GetByRole(ContractPropertySourceData.RoleContainingItem, obj)));
            if ((tempClassMember == null))
            {
                return false;
            }
            tempClassMember.PrivateDelete();
            return true;
        }
        #endregion [AggregationRole ContainingItem]
        #region [AggregationRole 'Contract'. ]
        /// <summary>
        /// Single-valued association to one IContractData, held by index 26.
        /// </summary>
        public Welletec.Polynom.Wrapper.Properties.IContractData Contract
        {
            get
            {
                return ((Welletec.Polynom.Wrapper.Properties.IContractData)(this.GetMemberValue(ContractPropertySourceData.RoleContract)));
            }
            set
            {
                // Replaces the stored reference through SetMemberValue; reading Contract
                // afterwards goes back to the member store, not to a field.
                this.SetMemberValue(ContractPropertySourceData.RoleContract, value);
            }
        }
        #endregion [AggregationRole Contract]
        #region [AggregationRole 'ContractPropValueData'. ]
        /// <summary>
        /// Lists the IContractPropValueData links made through the PropValueOwner role.
        /// </summary>
        public ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IContractPropValueData> ContractPropValueData
        {
            get
            {
                return ((ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IContractPropValueData>)(this.GetMemberValue(ContractPropertySourceData.RoleContractPropValueData)));
            }
        }
        #endregion [AggregationRole ContractPropValueData]
        #region [AggregationRole 'DirectPropValueData'. ]
        /// <summary>
        /// Lists the IDirectPropValueData links made through the PropDef role.
        /// </summary>
        public ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IDirectPropValueData> DirectPropValueData
        {
            get
            {
                return ((ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IDirectPropValueData>)(this.GetMemberValue(ContractPropertySourceData.RoleDirectPropValueData)));
            }
        }
        #endregion [AggregationRole DirectPropValueData]
        #region [AggregationRole 'ElementFactory'. ]
        /// <summary>
        /// Far-end factories of the ElementFactory role. The links themselves are listed by
        /// ElementFactoryContractPropertySource.
        /// </summary>
        public ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IElementFactoryData> ElementFactory
        {
            get
            {
                return ((ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IElementFactoryData>)(this.GetMemberValue(ContractPropertySourceData.RoleElementFactory)));
            }
        }
        /// <summary>
        /// Returns the link to the given factory, cast to IElementFactoryContractPropertySource.
        /// </summary>
        public Welletec.Polynom.Wrapper.Properties.IElementFactoryContractPropertySource EnsureRoleElementFactory(Welletec.Polynom.Wrapper.Properties.IElementFactoryData obj)
        {
            return ((Welletec.Polynom.Wrapper.Properties.IElementFactoryContractPropertySource)(this.EnsureByRole(ContractPropertySourceData.RoleElementFactory, obj)));
        }
        public Welletec.Polynom.Wrapper.Properties.IElementFactoryContractPropertySource GetRoleElementFactory(Welletec.Polynom.Wrapper.Properties.IElementFactoryData obj)
        {
            return ((Welletec.Polynom.Wrapper.Properties.IElementFactoryContractPropertySource)(this.GetByRole(ContractPropertySourceData.RoleElementFactory, obj)));
        }
        /// <summary>
        /// Same pattern as the other Remove methods: a null lookup gives false, otherwise the link
        /// is deleted and the result is true.
        /// </summary>
        public bool RemoveRoleElementFactory(Welletec.Polynom.Wrapper.Properties.IElementFactoryData obj)
        {
            Welletec.Polynom.Wrapper.Properties.IElementFactoryContractPropertySource tempClassMember = ((Welletec.Polynom.Wrapper.Properties.IElementFactoryContractPropertySource)(this.GetByRole(ContractPropertySourceData.RoleElementFactory, obj)));
            if ((tempClassMember == null))
            {
                return false;
            }
            tempClassMember.PrivateDelete();
            return true;
        }
        #endregion [AggregationRole ElementFactory]
        #region [AggregationRole 'ElementFactoryContractPropertySource'. ]
        /// <summary>
        /// Read-only collection of the factory links; the ElementFactory triad is the way to reach
        /// a particular one.
        /// </summary>
        public ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IElementFactoryContractPropertySource> ElementFactoryContractPropertySource
        {
            get
            {
                return ((ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IElementFactoryContractPropertySource>)(this.GetMemberValue(ContractPropertySourceData.RoleElementFactoryContractPropertySource)));
            }
        }
        #endregion [AggregationRole ElementFactoryContractPropertySource]
        #region [AggregationRole 'ElementFactoryTable'. ]
        /// <summary>
        /// Far-end tables of the ElementFactoryTable role.
        /// </summary>
        public ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IElementFactoryTableData> ElementFactoryTable
        {
            get
            {
                return ((ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IElementFactoryTableData>)(this.GetMemberValue(ContractPropertySourceData.RoleElementFactoryTable)));
            }
        }
        /// <summary>
        /// Returns the table link cast to IElementFactoryTableContractPropertySource, the element
        /// type of the collection below.
        /// </summary>
        public Welletec.Polynom.Wrapper.Properties.IElementFactoryTableContractPropertySource EnsureRoleElementFactoryTable(Welletec.Polynom.Wrapper.Properties.IElementFactoryTableData obj)
        {
            return ((Welletec.Polynom.Wrapper.Properties.IElementFactoryTableContractPropertySource)(this.EnsureByRole(ContractPropertySourceData.RoleElementFactoryTable, obj)));
        }
        public Welletec.Polynom.Wrapper.Properties.IElementFactoryTableContractPropertySource GetRoleElementFactoryTable(Welletec.Polynom.Wrapper.Properties.IElementFactoryTableData obj)
        {
            return ((Welletec.Polynom.Wrapper.Properties.IElementFactoryTableContractPropertySource)(this.GetByRole(ContractPropertySourceData.RoleElementFactoryTable, obj)));
        }
        /// <summary>
        /// Deletes only the table link found for obj. The table object and this element are left as
        /// they are.
        /// </summary>
        public bool RemoveRoleElementFactoryTable(Welletec.Polynom.Wrapper.Properties.IElementFactoryTableData obj)
        {
            Welletec.Polynom.Wrapper.Properties.IElementFactoryTableContractPropertySource tempClassMember = ((Welletec.Polynom.Wrapper.Properties.IElementFactoryTableContractPropertySource)(this.GetByRole(ContractPropertySourceData.RoleElementFactoryTable, obj)));
            if ((tempClassMember == null))
            {
                return false;
            }
            tempClassMember.PrivateDelete();
            return true;
        }
        #endregion [AggregationRole ElementFactoryTable]
        #region [AggregationRole 'ElementFactoryTableContractPropertySource'. ]
        /// <summary>
        /// Read-only list of the table links of the ElementFactoryTable role.
        /// </summary>
        public ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IElementFactoryTableContractPropertySource> ElementFactoryTableContractPropertySource
        {
            get
            {
                return ((ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IElementFactoryTableContractPropertySource>)(this.GetMemberValue(ContractPropertySourceData.RoleElementFactoryTableContractPropertySource)));
            }
        }
        #endregion [AggregationRole ElementFactoryTableContractPropertySource]
        #region [AggregationRole 'FormulaAppointer'. ]
        /// <summary>
        /// Far-end appointers of the FormulaAppointer role; their links are collected in
        /// AppointedFormulaData.
        /// </summary>
        public ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IFormulaAppointerData> FormulaAppointer
        {
            get
            {
                return ((ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IFormulaAppointerData>)(this.GetMemberValue(ContractPropertySourceData.RoleFormulaAppointer)));
            }
        }
        /// <summary>
        /// Returns the link to the given appointer, typed IAppointedFormulaData.
        /// </summary>
        public Welletec.Polynom.Wrapper.Properties.IAppointedFormulaData EnsureRoleFormulaAppointer(Welletec.Polynom.Wrapper.Properties.IFormulaAppointerData obj)
        {
            return ((Welletec.Polynom.Wrapper.Properties.IAppointedFormulaData)(this.EnsureByRole(ContractPropertySourceData.RoleFormulaAppointer, obj)));
        }
        public Welletec.Polynom.Wrapper.Properties.IAppointedFormulaData GetRoleFormulaAppointer(Welletec.Polynom.Wrapper.Properties.IFormulaAppointerData obj)
        {
            return ((Welletec.Polynom.Wrapper.Properties.IAppointedFormulaData)(this.GetByRole(ContractPropertySourceData.RoleFormulaAppointer, obj)));
        }
        /// <summary>
        /// Returns false when GetByRole yields null for this appointer. Otherwise it deletes the
        /// IAppointedFormulaData link and returns true.
        /// </summary>
        public bool RemoveRoleFormulaAppointer(Welletec.Polynom.Wrapper.Properties.IFormulaAppointerData obj)
        {
            Welletec.Polynom.Wrapper.Properties.IAppointedFormulaData tempClassMember = ((Welletec.Polynom.Wrapper.Properties.IAppointedFormulaData)(this.GetByRole(ContractPropertySourceData.RoleFormulaAppointer, obj)));
            if ((tempClassMember == null))
            {
                return false;
            }
            tempClassMember.PrivateDelete();
            return true;
        }
        #endregion [AggregationRole FormulaAppointer]
        #region [AggregationRole 'FormulaOwner'. ]
        /// <summary>
        /// Owners reached through the FormulaOwner role. The same IPropertyValueOwnerData object
        /// can also appear in PropValueOwner and PropValueOwnerImpl, each through a separate link
        /// type.
        /// </summary>
        public ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IPropertyValueOwnerData> FormulaOwner
        {
            get
            {
                return ((ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IPropertyValueOwnerData>)(this.GetMemberValue(ContractPropertySourceData.RoleFormulaOwner)));
            }
        }
        /// <summary>
        /// Returns the IOwnerFormulaData link for this owner. Using EnsureRolePropValueOwner
        /// instead with the same obj works on a different role and link type.
        /// </summary>
        public Welletec.Polynom.Wrapper.Properties.IOwnerFormulaData EnsureRoleFormulaOwner(Welletec.Polynom.Wrapper.Properties.IPropertyValueOwnerData obj)
        {
            return ((Welletec.Polynom.Wrapper.Properties.IOwnerFormulaData)(this.EnsureByRole(ContractPropertySourceData.RoleFormulaOwner, obj)));
        }
        public Welletec.Polynom.Wrapper.Properties.IOwnerFormulaData GetRoleFormulaOwner(Welletec.Polynom.Wrapper.Properties.IPropertyValueOwnerData obj)
        {
            return ((Welletec.Polynom.Wrapper.Properties.IOwnerFormulaData)(this.GetByRole(ContractPropertySourceData.RoleFormulaOwner, obj)));
        }
        /// <summary>
        /// Removes only the formula link. Any PropValueOwner or PropValueOwnerImpl link with the
        /// same owner is left untouched.
        /// </summary>
        public bool RemoveRoleFormulaOwner(Welletec.Polynom.Wrapper.Properties.IPropertyValueOwnerData obj)
        {
            Welletec.Polynom.Wrapper.Properties.IOwnerFormulaData tempClassMember = ((Welletec.Polynom.Wrapper.Properties.IOwnerFormulaData)(this.GetByRole(ContractPropertySourceData.RoleFormulaOwner, obj)));
            if ((tempClassMember == null))
            {
                return false;
            }
            tempClassMember.PrivateDelete();
            return true;
        }
        #endregion [AggregationRole FormulaOwner]
        #region [AggregationRole 'InnerMeasureUnit'. ]
        /// <summary>
        /// Single-valued association to a measure unit, read from index 24, or null when none is
        /// stored.
        /// </summary>
        public Welletec.Polynom.Wrapper.Measurements.IMeasureUnitData InnerMeasureUnit
        {
            get
            {
                return ((Welletec.Polynom.Wrapper.Measurements.IMeasureUnitData)(this.GetMemberValue(ContractPropertySourceData.RoleInnerMeasureUnit)));
            }
            set
            {
                // Sets the unit through SetMemberValue; no unit compatibility check is made here.
                this.SetMemberValue(ContractPropertySourceData.RoleInnerMeasureUnit, value);
            }
        }
        #endregion [AggregationRole InnerMeasureUnit]
        #region [AggregationRole 'InPropertyConditions'. ]
        /// <summary>
        /// Read-only conditions collection. This role has no Ensure, Get or Remove methods in this
        /// class.
        /// </summary>
        public ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.ISimpleConditionData> InPropertyConditions
        {
            get
            {
                return ((ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.ISimpleConditionData>)(this.GetMemberValue(ContractPropertySourceData.RoleInPropertyConditions)));
            }
        }
        #endregion [AggregationRole InPropertyConditions]
        #region [AggregationRole 'NestedContractPropertySourceWrapperData_ContainingItem'. ]
        /// <summary>
        /// Nesting links seen from the containing side, index 23.
        /// </summary>
        public ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.INestedContractPropertySourceWrapperData> NestedContractPropertySourceWrapperData_ContainingItem
        {
            get
            {
                return ((ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.INestedContractPropertySourceWrapperData>)(this.GetMemberValue(ContractPropertySourceData.RoleNestedContractPropertySourceWrapperData_ContainingItem)));
            }
        }
        #endregion [AggregationRole NestedContractPropertySourceWrapperData_ContainingItem]
        #region [AggregationRole 'NestedContractPropertySourceWrapperData_NestedItem'. ]
        /// <summary>
        /// Nesting links seen from the nested side, index 22.
        /// </summary>
        public ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.INestedContractPropertySourceWrapperData> NestedContractPropertySourceWrapperData_NestedItem
        {
            get
            {
                return ((ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.INestedContractPropertySourceWrapperData>)(this.GetMemberValue(ContractPropertySourceData.RoleNestedContractPropertySourceWrapperData_NestedItem)));
            }
        }
        #endregion [AggregationRole NestedContractPropertySourceWrapperData_NestedItem]
        #region [AggregationRole 'NestedItem'. ]
        /// <summary>
        /// Elements nested under this one, typed as this same data interface.
        /// </summary>
        public ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IContractPropertySourceData> NestedItem
        {
            get
            {
                return ((ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IContractPropertySourceData>)(this.GetMemberValue(ContractPropertySourceData.RoleNestedItem)));
            }
        }
        /// <summary>
        /// Takes an element to nest and returns the INestedContractPropertySourceWrapperData link
        /// for it through the NestedItem role.
        /// </summary>
        public Welletec.Polynom.Wrapper.Properties.INestedContractPropertySourceWrapperData EnsureRoleNestedItem(Welletec.Polynom.Wrapper.Properties.IContractPropertySourceData obj)
        {
            return ((Welletec.Polynom.Wrapper.Properties.INestedContractPropertySourceWrapperData)(this.EnsureByRole(ContractPropertySourceData.RoleNestedItem, obj)));
        }
        public Welletec.Polynom.Wrapper.Properties.INestedContractPropertySourceWrapperData GetRoleNestedItem(Welletec.Polynom.Wrapper.Properties.IContractPropertySourceData obj)
        {
            return ((Welletec.Polynom.Wrapper.Properties.INestedContractPropertySourceWrapperData)(this.GetByRole(ContractPropertySourceData.RoleNestedItem, obj)));
        }
        /// <summary>
        /// Deletes only the nesting link for obj. The nested element stays, and the result is false
        /// when no link is found.
        /// </summary>
        public bool RemoveRoleNestedItem(Welletec.Polynom.Wrapper.Properties.IContractPropertySourceData obj)
        {
            Welletec.Polynom.Wrapper.Properties.INestedContractPropertySourceWrapperData tempClassMember = ((Welletec.Polynom.Wrapper.Properties.INestedContractPropertySourceWrapperData)(this.GetByRole(ContractPropertySourceData.RoleNestedItem, obj)));
            if ((tempClassMember == null))
            {
                return false;
            }
            tempClassMember.PrivateDelete();
            return true;
        }
        #endregion [AggregationRole NestedItem]
        #region [AggregationRole 'OwnerFormulaData'. ]
        /// <summary>
        /// Read-only list of the IOwnerFormulaData links of the FormulaOwner role.
        /// </summary>
        public ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IOwnerFormulaData> OwnerFormulaData
        {
            get
            {
                return ((ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IOwnerFormulaData>)(this.GetMemberValue(ContractPropertySourceData.RoleOwnerFormulaData)));
            }
        }
        #endregion [AggregationRole OwnerFormulaData]
        #region [AggregationRole 'PersistentSubscribers'. ]
        /// <summary>
        /// Subscribers reached through the PersistentSubscribers role; each joins this element
        /// through an IPersistentSubscriptionData link.
        /// </summary>
        public ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Common.IPersistentSubscriberData> PersistentSubscribers
        {
            get
            {
                return ((ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Common.IPersistentSubscriberData>)(this.GetMemberValue(ContractPropertySourceData.RolePersistentSubscribers)));
            }
        }
        /// <summary>
        /// Returns the subscription link for the given subscriber, cast to
        /// IPersistentSubscriptionData.
        /// </summary>
        public Welletec.Polynom.Wrapper.Common.IPersistentSubscriptionData EnsureRolePersistentSubscribers(Welletec.Polynom.Wrapper.Common.IPersistentSubscriberData obj)
        {
            return ((Welletec.Polynom.Wrapper.Common.IPersistentSubscriptionData)(this.EnsureByRole(ContractPropertySourceData.RolePersistentSubscribers, obj)));
        }
        public Welletec.Polynom.Wrapper.Common.IPersistentSubscriptionData GetRolePersistentSubscribers(Welletec.Polynom.Wrapper.Common.IPersistentSubscriberData obj)
        {
            return ((Welletec.Polynom.Wrapper.Common.IPersistentSubscriptionData)(this.GetByRole(ContractPropertySourceData.RolePersistentSubscribers, obj)));
        }
        /// <summary>
        /// Deletes the subscription link found for obj and leaves the subscriber object itself in
        /// place. If no subscription is found, the result is false.
        /// </summary>
        public bool RemoveRolePersistentSubscribers(Welletec.Polynom.Wrapper.Common.IPersistentSubscriberData obj)
        {
            Welletec.Polynom.Wrapper.Common.IPersistentSubscriptionData tempClassMember = ((Welletec.Polynom.Wrapper.Common.IPersistentSubscriptionData)(this.GetByRole(ContractPropertySourceData.RolePersistentSubscribers, obj)));
            if ((tempClassMember == null))
            {
                return false;
            }
            tempClassMember.PrivateDelete();
            return true;
        }
        #endregion [AggregationRole PersistentSubscribers]
        #region [AggregationRole 'PersistentSubscriptionData'. ]
        /// <summary>
        /// Read-only list of the subscription links of the PersistentSubscribers role.
        /// </summary>
        public ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Common.IPersistentSubscriptionData> PersistentSubscriptionData
        {
            get
            {
                return ((ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Common.IPersistentSubscriptionData>)(this.GetMemberValue(ContractPropertySourceData.RolePersistentSubscriptionData)));
            }
        }
        #endregion [AggregationRole PersistentSubscriptionData]
        #region [AggregationRole 'PropDef'. ]
        /// <summary>
        /// Property definitions at the far end of the PropDef role. Their links are listed by
        /// DirectPropValueData.
        /// </summary>
        public ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IPropertyDefinitionData> PropDef
        {
            get
            {
                return ((ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IPropertyDefinitionData>)(this.GetMemberValue(ContractPropertySourceData.RolePropDef)));
            }
        }
        /// <summary>
        /// Returns the IDirectPropValueData link for the given definition through EnsureByRole.
        /// </summary>
        public Welletec.Polynom.Wrapper.Properties.IDirectPropValueData EnsureRolePropDef(Welletec.Polynom.Wrapper.Properties.IPropertyDefinitionData obj)
        {
            return ((Welletec.Polynom.Wrapper.Properties.IDirectPropValueData)(this.EnsureByRole(ContractPropertySourceData.RolePropDef, obj)));
        }
        public Welletec.Polynom.Wrapper.Properties.IDirectPropValueData GetRolePropDef(Welletec.Polynom.Wrapper.Properties.IPropertyDefinitionData obj)
        {
            return ((Welletec.Polynom.Wrapper.Properties.IDirectPropValueData)(this.GetByRole(ContractPropertySourceData.RolePropDef, obj)));
        }
        /// <summary>
        /// Example: for a definition with no direct-value link, GetByRole yields null and the
        /// result is false. For a linked one, that IDirectPropValueData is deleted and the result
        /// is true.
        /// </summary>
        public bool RemoveRolePropDef(Welletec.Polynom.Wrapper.Properties.IPropertyDefinitionData obj)
        {
            Welletec.Polynom.Wrapper.Properties.IDirectPropValueData tempClassMember = ((Welletec.Polynom.Wrapper.Properties.IDirectPropValueData)(this.GetByRole(ContractPropertySourceData.RolePropDef, obj)));
            if ((tempClassMember == null))
            {
                return false;
            }
            tempClassMember.PrivateDelete();
            return true;
        }
        #endregion [AggregationRole PropDef]
        #region [AggregationRole 'PropertyImplementationData'. ]
        /// <summary>
        /// Read-only list of the IPropertyImplementationData links made through PropValueOwnerImpl.
        /// </summary>
        public ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IPropertyImplementationData> PropertyImplementationData
        {
            get
            {
                return ((ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IPropertyImplementationData>)(this.GetMemberValue(ContractPropertySourceData.RolePropertyImplementationData)));
            }
        }
        #endregion [AggregationRole PropertyImplementationData]
        #region [AggregationRole 'PropertySource'. ]
        /// <summary>
        /// Single-valued association to one IPropertySourceData, index 27.
        /// </summary>
        public Welletec.Polynom.Wrapper.Properties.IPropertySourceData PropertySource
        {
            get
            {
                return ((Welletec.Polynom.Wrapper.Properties.IPropertySourceData)(this.GetMemberValue(ContractPropertySourceData.RolePropertySource)));
            }
            set
            {
                // Stores the reference through SetMemberValue. The getter reads it back from the
                // member store, not from a cached field.
                this.SetMemberValue(ContractPropertySourceData.RolePropertySource, value);
            }
        }
        #endregion [AggregationRole PropertySource]
        #region [AggregationRole 'PropValueOwner'. ]
        /// <summary>
        /// Owners reached through the PropValueOwner role, linked by IContractPropValueData.
        /// </summary>
        public ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IPropertyValueOwnerData> PropValueOwner
        {
            get
            {
                return ((ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IPropertyValueOwnerData>)(this.GetMemberValue(ContractPropertySourceData.RolePropValueOwner)));
            }
        }
        /// <summary>
        /// Returns the IContractPropValueData link for this owner. The element type of
        /// ContractPropValueData matches this return type.
        /// </summary>
        public Welletec.Polynom.Wrapper.Properties.IContractPropValueData EnsureRolePropValueOwner(Welletec.Polynom.Wrapper.Properties.IPropertyValueOwnerData obj)
        {
            return ((Welletec.Polynom.Wrapper.Properties.IContractPropValueData)(this.EnsureByRole(ContractPropertySourceData.RolePropValueOwner, obj)));
        }
        public Welletec.Polynom.Wrapper.Properties.IContractPropValueData GetRolePropValueOwner(Welletec.Polynom.Wrapper.Properties.IPropertyValueOwnerData obj)
        {
            return ((Welletec.Polynom.Wrapper.Properties.IContractPropValueData)(this.GetByRole(ContractPropertySourceData.RolePropValueOwner, obj)));
        }
        /// <summary>
        /// Removes only the PropValueOwner link for obj. Links to the same owner under FormulaOwner
        /// or PropValueOwnerImpl stay.
        /// </summary>
        public bool RemoveRolePropValueOwner(Welletec.Polynom.Wrapper.Properties.IPropertyValueOwnerData obj)
        {
            Welletec.Polynom.Wrapper.Properties.IContractPropValueData tempClassMember = ((Welletec.Polynom.Wrapper.Properties.IContractPropValueData)(this.GetByRole(ContractPropertySourceData.RolePropValueOwner, obj)));
            if ((tempClassMember == null))
            {
                return false;
            }
            tempClassMember.PrivateDelete();
            return true;
        }
        #endregion [AggregationRole PropValueOwner]
        #region [AggregationRole 'PropValueOwnerImpl'. ]
        /// <summary>
        /// Owners reached through PropValueOwnerImpl; the links are of type
        /// IPropertyImplementationData.
        /// </summary>
        public ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IPropertyValueOwnerData> PropValueOwnerImpl
        {
            get
            {
                return ((ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IPropertyValueOwnerData>)(this.GetMemberValue(ContractPropertySourceData.RolePropValueOwnerImpl)));
            }
        }
        /// <summary>
        /// Returns the implementation link for the owner, cast to IPropertyImplementationData.
        /// </summary>
        public Welletec.Polynom.Wrapper.Properties.IPropertyImplementationData EnsureRolePropValueOwnerImpl(Welletec.Polynom.Wrapper.Properties.IPropertyValueOwnerData obj)
        {
            return ((Welletec.Polynom.Wrapper.Properties.IPropertyImplementationData)(this.EnsureByRole(ContractPropertySourceData.RolePropValueOwnerImpl, obj)));
        }
        public Welletec.Polynom.Wrapper.Properties.IPropertyImplementationData GetRolePropValueOwnerImpl(Welletec.Polynom.Wrapper.Properties.IPropertyValueOwnerData obj)
        {
            return ((Welletec.Polynom.Wrapper.Properties.IPropertyImplementationData)(this.GetByRole(ContractPropertySourceData.RolePropValueOwnerImpl, obj)));
        }
        /// <summary>
        /// Returns true only after deleting the IPropertyImplementationData link found for obj.
        /// </summary>
        public bool RemoveRolePropValueOwnerImpl(Welletec.Polynom.Wrapper.Properties.IPropertyValueOwnerData obj)
        {
            Welletec.Polynom.Wrapper.Properties.IPropertyImplementationData tempClassMember = ((Welletec.Polynom.Wrapper.Properties.IPropertyImplementationData)(this.GetByRole(ContractPropertySourceData.RolePropValueOwnerImpl, obj)));
            if ((tempClassMember == null))
            {
                return false;
            }
            tempClassMember.PrivateDelete();
            return true;
        }
        #endregion [AggregationRole PropValueOwnerImpl]
        #region [AggregationRole 'StructureItemTableSettings'. ]
        /// <summary>
        /// Table settings at the far end of StructureItemTableSettings. Their links are
        /// ITableColumnDefinitionData, listed in TableColumnDefinitionData.
        /// </summary>
        public ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.ITableSettingsData> StructureItemTableSettings
        {
            get
            {
                return ((ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.ITableSettingsData>)(this.GetMemberValue(ContractPropertySourceData.RoleStructureItemTableSettings)));
            }
        }
        /// <summary>
        /// Returns the column-definition link for the given settings object through EnsureByRole.
        /// </summary>
        public Welletec.Polynom.Wrapper.Properties.ITableColumnDefinitionData EnsureRoleStructureItemTableSettings(Welletec.Polynom.Wrapper.Properties.ITableSettingsData obj)
        {
            return ((Welletec.Polynom.Wrapper.Properties.ITableColumnDefinitionData)(this.EnsureByRole(ContractPropertySourceData.RoleStructureItemTableSettings, obj)));
        }
        public Welletec.Polynom.Wrapper.Properties.ITableColumnDefinitionData GetRoleStructureItemTableSettings(Welletec.Polynom.Wrapper.Properties.ITableSettingsData obj)
        {
            return ((Welletec.Polynom.Wrapper.Properties.ITableColumnDefinitionData)(this.GetByRole(ContractPropertySourceData.RoleStructureItemTableSettings, obj)));
        }
        /// <summary>
        /// Deletes the ITableColumnDefinitionData link for these settings. The settings object
        /// itself stays, and the result is false when none is found.
        /// </summary>
        public bool RemoveRoleStructureItemTableSettings(Welletec.Polynom.Wrapper.Properties.ITableSettingsData obj)
        {
            Welletec.Polynom.Wrapper.Properties.ITableColumnDefinitionData tempClassMember = ((Welletec.Polynom.Wrapper.Properties.ITableColumnDefinitionData)(this.GetByRole(ContractPropertySourceData.RoleStructureItemTableSettings, obj)));
            if ((tempClassMember == null))
            {
                return false;
            }
            tempClassMember.PrivateDelete();
            return true;
        }
        #endregion [AggregationRole StructureItemTableSettings]
        #region [AggregationRole 'TableColumnDefinitionData'. ]
        /// <summary>
        /// Read-only list of the column-definition links of the StructureItemTableSettings role.
        /// </summary>
        public ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.ITableColumnDefinitionData> TableColumnDefinitionData
        {
            get
            {
                return ((ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.ITableColumnDefinitionData>)(this.GetMemberValue(ContractPropertySourceData.RoleTableColumnDefinitionData)));
            }
        }
        #endregion [AggregationRole TableColumnDefinitionData]
        #region [AggregationRole 'UniqueValues'. ]
        /// <summary>
        /// Read-only collection under index 30, cast to IUniqueContractPropertyValueData elements.
        /// No Ensure, Get or Remove methods exist for this role here.
        /// </summary>
        public ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IUniqueContractPropertyValueData> UniqueValues
        {
            get
            {
                return ((ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IUniqueContractPropertyValueData>)(this.GetMemberValue(ContractPropertySourceData.RoleUniqueValues)));
            }
        }
        #endregion [AggregationRole UniqueValues]
        #endregion [AggregationRoles Properties]
    }
    #endregion [Class Data for ContractPropertySourceData]
}
