/*
 * Provides typed wrappers over generic core objects for two runtime-model classes: a table
 * property row and a column of a table property value. Each property getter and setter forwards to
 * the base GetMemberValue or SetMemberValue and passes a member descriptor. Each descriptor is
 * taken by position from the AllMembers list of the class's runtime classifier, so the member
 * order in that model must match the indices written here. Most many-valued roles on the row come
 * in triads: Ensure and Get resolve a link object for a given target through EnsureByRole or
 * GetByRole, and Remove finds that same link object and deletes it.
 */
namespace Welletec.Polynom.Wrapper.Properties
{
    using Welletec.Polynom.Engine.Common.Identificable;
    using Welletec.Polynom.Engine.Common.Interfaces;
    using Welletec.Polynom.Engine.Core.Entity;
    using Welletec.Polynom.Engine.Core.Entity.Object;
    using Welletec.Polynom.Engine.Core.Interfaces;
    using Welletec.Polynom.Engine.Runtimemodel.Classes;
    using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
    using Welletec.Polynom.Wrapper.Common;
    using Welletec.Polynom.Wrapper.Measurements;
    using System;


    /// <summary>
    /// Interface for TablePropertyRowData
    /// </summary>
    public partial interface ITablePropertyRowData : IPropertyOwnerData, IPropertyValueOwnerData, ICustomPropertyValueOwnerData, IAbleToHaveIdData
    {
        /// <summary>
        /// The one collection role on the row without Ensure, Get or Remove companions, so it can
        /// only be read through this interface.
        /// </summary>
        ICoreObjectWrapperCollection<ICompatibilityConditionForPropertyOwnerData> CompatibilityConditions { get; }

        /// <summary>
        /// Target collection for the contract-property-source role; the links to these targets are
        /// the IContractPropValueData objects listed in ContractPropValueData.
        /// </summary>
        ICoreObjectWrapperCollection<IContractPropertySourceData> ContractPropertySource { get; }

        /// <summary>
        /// Returns the link object between this row and obj under the contract-property-source
        /// role; Get and Remove below address the same role and target.
        /// </summary>
        IContractPropValueData EnsureRoleContractPropertySource(IContractPropertySourceData obj);

        IContractPropValueData GetRoleContractPropertySource(IContractPropertySourceData obj);

        /// <summary>
        /// Returns false when no link to obj exists; otherwise it deletes the link object, not obj
        /// itself.
        /// </summary>
        bool RemoveRoleContractPropertySource(IContractPropertySourceData obj);

        ICoreObjectWrapperCollection<IContractPropValueData> ContractPropValueData { get; }

        ICoreObjectWrapperCollection<IContractRealizationData> ContractRealizationData { get; }

        /// <summary>
        /// Has the same element type as ContractPropertySource but is read through a different
        /// role, so the two collections are separate.
        /// </summary>
        ICoreObjectWrapperCollection<IContractPropertySourceData> DirectFormulaSource { get; }

        IOwnerFormulaData EnsureRoleDirectFormulaSource(IContractPropertySourceData obj);

        IOwnerFormulaData GetRoleDirectFormulaSource(IContractPropertySourceData obj);

        bool RemoveRoleDirectFormulaSource(IContractPropertySourceData obj);

        ICoreObjectWrapperCollection<IDirectPropValueData> DirectPropValueData { get; }

        ICoreObjectWrapperCollection<IOwnerFormulaData> OwnerFormulaData { get; }

        /// <summary>
        /// Target collection whose links are the IDirectPropValueData objects in
        /// DirectPropValueData.
        /// </summary>
        ICoreObjectWrapperCollection<IPropertyDefinitionData> PropDef { get; }

        IDirectPropValueData EnsureRolePropDef(IPropertyDefinitionData obj);

        IDirectPropValueData GetRolePropDef(IPropertyDefinitionData obj);

        bool RemoveRolePropDef(IPropertyDefinitionData obj);

        ICoreObjectWrapperCollection<IPropertyImplementationData> PropertyImplementationData { get; }

        ICoreObjectWrapperCollection<IPropertyQualifierData> PropertyQualifier { get; }

        IPropertyImplementationData EnsureRolePropertyQualifier(IPropertyQualifierData obj);

        IPropertyImplementationData GetRolePropertyQualifier(IPropertyQualifierData obj);

        bool RemoveRolePropertyQualifier(IPropertyQualifierData obj);

        /// <summary>
        /// Contracts attached to the row; each attachment is an IContractRealizationData link
        /// object.
        /// </summary>
        ICoreObjectWrapperCollection<IContractData> RealizedContract { get; }

        IContractRealizationData EnsureRoleRealizedContract(IContractData obj);

        IContractRealizationData GetRoleRealizedContract(IContractData obj);

        bool RemoveRoleRealizedContract(IContractData obj);

        /// <summary>
        /// The only single-valued relation on the row and the only one with a setter.
        /// </summary>
        ITablePropertyValueData TablePropertyValue { get; set; }

    }


    /// <summary>
    /// Class of TablePropertyRowData<br />
    /// Name - TablePropertyRowData
    /// </summary>
    public class TablePropertyRowData : CoreObject, ITablePropertyRowData
    {
        /// <summary>
        /// The default arguments mark the wrapper as persistent and unchanged; all five values go
        /// straight to CoreObject.
        /// </summary>
        protected TablePropertyRowData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Unchanged) : 
                base(objectManager, cls, identifier, storageType, state)
        { }

        /// <summary>
        /// Deletes this row itself through the base PrivateDelete, while the Remove methods delete
        /// only link objects.
        /// </summary>
        public void Delete()
        {
            PrivateDelete();
        }

        /// <summary>
        /// Looks up the classifier registered for this CLR type and casts it to IRunTimeClass,
        /// throwing InvalidCastException if it is not a class. The static accessors below call this
        /// on every access, so nothing is cached in this type.
        /// </summary>
        public static IRunTimeClass RunTimeClass()
        {
            return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(TablePropertyRowData));
        }

        /// <summary>
        /// Each accessor reads AllMembers at a fixed index, so slots 0 to 13 must match the runtime
        /// class's member order; if they do not, a getter reads the wrong member or fails its cast.
        /// Roles sit next to their link collections: PropDef at 0 and DirectPropValueData at 1,
        /// RealizedContract at 4 and ContractRealizationData at 5, and the same pattern at 7/8,
        /// 9/10 and 11/12.
        /// </summary>
        public static IRunTimeRole RolePropDef => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[0];

        public static IRunTimeRole RoleDirectPropValueData => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[1];

        /// <summary>
        /// The Id and Hash attributes fill slots 2 and 3, between the first role pair and the rest.
        /// </summary>
        public static IRunTimeAttribute AttributeId => (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[2];

        public static IRunTimeAttribute AttributeHash => (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[3];

        public static IRunTimeRole RoleRealizedContract => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[4];

        public static IRunTimeRole RoleContractRealizationData => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[5];

        /// <summary>
        /// Slot 6 holds CompatibilityConditions, the only collection role with no neighbouring link
        /// collection.
        /// </summary>
        public static IRunTimeRole RoleCompatibilityConditions => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[6];

        public static IRunTimeRole RoleContractPropertySource => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[7];

        public static IRunTimeRole RoleContractPropValueData => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[8];

        public static IRunTimeRole RolePropertyQualifier => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[9];

        public static IRunTimeRole RolePropertyImplementationData => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[10];

        public static IRunTimeRole RoleDirectFormulaSource => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[11];

        public static IRunTimeRole RoleOwnerFormulaData => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[12];

        /// <summary>
        /// Slot 13, the last member, is the single-valued TablePropertyValue role.
        /// </summary>
        public static IRunTimeRole RoleTablePropertyValue => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[13];

        ///<summary>Attribute - Hash</summary>
        public Int32 Hash
        {
            get
            {
                // Unboxes the stored value to Int32, so a null or differently typed value makes
                // the cast throw instead of yielding zero.
                return (Int32)GetMemberValue(AttributeHash);
            }
            set
            {
                SetMemberValue(AttributeHash, value);
            }
        }

        ///<summary>Attribute - Id</summary>
        public Guid Id
        {
            get
            {
                // Unboxes to Guid, so a missing value throws here just as it does for Hash.
                return (Guid)GetMemberValue(AttributeId);
            }
            set
            {
                SetMemberValue(AttributeId, value);
            }
        }

        ///<summary>Role - связанные проверки на совместимость</summary>
        public ICoreObjectWrapperCollection<ICompatibilityConditionForPropertyOwnerData> CompatibilityConditions
        {
            get
            {
                // Returns the collection object the base class holds for this role; the cast
                // requires that object to implement the wrapper collection for this element type.
                return (ICoreObjectWrapperCollection<ICompatibilityConditionForPropertyOwnerData>)GetMemberValue(RoleCompatibilityConditions);
            }
        }

        ///<summary>Role - источник свойства из контракта</summary>
        public ICoreObjectWrapperCollection<IContractPropertySourceData> ContractPropertySource
        {
            get
            {
                return (ICoreObjectWrapperCollection<IContractPropertySourceData>)GetMemberValue(RoleContractPropertySource);
            }
        }

        ///<summary>Method Ensure</summary>
        public IContractPropValueData EnsureRoleContractPropertySource(IContractPropertySourceData obj)
        {
            // Delegates to EnsureByRole. The result is the link between this row and obj, which is
            // why its type differs from obj's type.
            return (IContractPropValueData)EnsureByRole(RoleContractPropertySource, obj);
        }

        ///<summary>Method Get</summary>
        public IContractPropValueData GetRoleContractPropertySource(IContractPropertySourceData obj)
        {
            // Same lookup as Ensure but through GetByRole. Remove below depends on it returning
            // null when no link exists.
            return (IContractPropValueData)GetByRole(RoleContractPropertySource, obj);
        }

        ///<summary>Method Remove</summary>
        public Boolean RemoveRoleContractPropertySource(IContractPropertySourceData obj)
        {
            // Uses GetByRole rather than EnsureByRole, so removing a link that does not exist
            // never creates one.
            IContractPropValueData linkObject = (IContractPropValueData)GetByRole(RoleContractPropertySource, obj);
            if (linkObject == null)
            {
                return false;
            }

            // Deletes only the link object; obj itself survives and is simply no longer attached
            // to this row through this role.
            linkObject.PrivateDelete();
            return true;
        }

        ///<summary>Role - значения свойства по контракту</summary>
        public ICoreObjectWrapperCollection<IContractPropValueData> ContractPropValueData
        {
            get
            {
                // Link objects of the contract-property-source role, read as one collection;
                // EnsureRoleContractPropertySource returns items of this type.
                return (ICoreObjectWrapperCollection<IContractPropValueData>)GetMemberValue(RoleContractPropValueData);
            }
        }

        ///<summary>Role - связанные реализации контракта</summary>
        public ICoreObjectWrapperCollection<IContractRealizationData> ContractRealizationData
        {
            get
            {
                // Link objects of the RealizedContract role, in the slot next to it.
                return (ICoreObjectWrapperCollection<IContractRealizationData>)GetMemberValue(RoleContractRealizationData);
            }
        }

        ///<summary>Role - источники формул в описании шаблона</summary>
        public ICoreObjectWrapperCollection<IContractPropertySourceData> DirectFormulaSource
        {
            get
            {
                return (ICoreObjectWrapperCollection<IContractPropertySourceData>)GetMemberValue(RoleDirectFormulaSource);
            }
        }

        ///<summary>Method Ensure</summary>
        public IOwnerFormulaData EnsureRoleDirectFormulaSource(IContractPropertySourceData obj)
        {
            // Links under the direct-formula-source role are IOwnerFormulaData objects, not the
            // IContractPropValueData used for the other role on the same target type.
            return (IOwnerFormulaData)EnsureByRole(RoleDirectFormulaSource, obj);
        }

        ///<summary>Method Get</summary>
        public IOwnerFormulaData GetRoleDirectFormulaSource(IContractPropertySourceData obj)
        {
            return (IOwnerFormulaData)GetByRole(RoleDirectFormulaSource, obj);
        }

        ///<summary>Method Remove</summary>
        public Boolean RemoveRoleDirectFormulaSource(IContractPropertySourceData obj)
        {
            // Passing a target that is linked only through ContractPropertySource returns false
            // here, because the lookup is bound to RoleDirectFormulaSource.
            IOwnerFormulaData linkObject = (IOwnerFormulaData)GetByRole(RoleDirectFormulaSource, obj);
            if (linkObject == null)
            {
                return false;
            }

            // Deleting the IOwnerFormulaData link leaves the contract property source itself in
            // place.
            linkObject.PrivateDelete();
            return true;
        }

        ///<summary>Role - заранее известные свойства подчиненных объектов</summary>
        public ICoreObjectWrapperCollection<IDirectPropValueData> DirectPropValueData
        {
            get
            {
                // Links created through EnsureRolePropDef, one per linked property definition.
                return (ICoreObjectWrapperCollection<IDirectPropValueData>)GetMemberValue(RoleDirectPropValueData);
            }
        }

        ///<summary>Role - источники свойств от элементов</summary>
        public ICoreObjectWrapperCollection<IOwnerFormulaData> OwnerFormulaData
        {
            get
            {
                // Link objects of the DirectFormulaSource role.
                return (ICoreObjectWrapperCollection<IOwnerFormulaData>)GetMemberValue(RoleOwnerFormulaData);
            }
        }

        ///<summary>Role - свойства определяющие свойства подчиненных объектов</summary>
        public ICoreObjectWrapperCollection<IPropertyDefinitionData> PropDef
        {
            get
            {
                // The property definitions linked to this row; each one is reached through an
                // IDirectPropValueData link.
                return (ICoreObjectWrapperCollection<IPropertyDefinitionData>)GetMemberValue(RolePropDef);
            }
        }

        ///<summary>Method Ensure</summary>
        public IDirectPropValueData EnsureRolePropDef(IPropertyDefinitionData obj)
        {
            // Returns the IDirectPropValueData link for the definition; GetRolePropDef and
            // RemoveRolePropDef address the same slot-0 role.
            return (IDirectPropValueData)EnsureByRole(RolePropDef, obj);
        }

        ///<summary>Method Get</summary>
        public IDirectPropValueData GetRolePropDef(IPropertyDefinitionData obj)
        {
            return (IDirectPropValueData)GetByRole(RolePropDef, obj);
        }

        ///<summary>Method Remove</summary>
        public Boolean RemoveRolePropDef(IPropertyDefinitionData obj)
        {
            // Finds the link through the slot-0 role, not through DirectPropValueData, so the
            // definition object is the key.
            IDirectPropValueData linkObject = (IDirectPropValueData)GetByRole(RolePropDef, obj);
            if (linkObject == null)
            {
                return false;
            }

            // Deletes the value link; the property definition object remains.
            linkObject.PrivateDelete();
            return true;
        }

        ///<summary>Role - реализуемые свойствами квалификаторы</summary>
        public ICoreObjectWrapperCollection<IPropertyImplementationData> PropertyImplementationData
        {
            get
            {
                // Link objects of the PropertyQualifier role, in the slot right after it.
                return (ICoreObjectWrapperCollection<IPropertyImplementationData>)GetMemberValue(RolePropertyImplementationData);
            }
        }

        ///<summary>Role - Квалификаторы методов, согласно критерию совместимости</summary>
        public ICoreObjectWrapperCollection<IPropertyQualifierData> PropertyQualifier
        {
            get
            {
                // Qualifiers linked to this row through IPropertyImplementationData objects.
                return (ICoreObjectWrapperCollection<IPropertyQualifierData>)GetMemberValue(RolePropertyQualifier);
            }
        }

        ///<summary>Method Ensure</summary>
        public IPropertyImplementationData EnsureRolePropertyQualifier(IPropertyQualifierData obj)
        {
            // Returns the IPropertyImplementationData link between this row and the qualifier.
            return (IPropertyImplementationData)EnsureByRole(RolePropertyQualifier, obj);
        }

        ///<summary>Method Get</summary>
        public IPropertyImplementationData GetRolePropertyQualifier(IPropertyQualifierData obj)
        {
            return (IPropertyImplementationData)GetByRole(RolePropertyQualifier, obj);
        }

        ///<summary>Method Remove</summary>
        public Boolean RemoveRolePropertyQualifier(IPropertyQualifierData obj)
        {
            // A null lookup result means the qualifier is not linked, and the method reports false
            // without deleting anything.
            IPropertyImplementationData linkObject = (IPropertyImplementationData)GetByRole(RolePropertyQualifier, obj);
            if (linkObject == null)
            {
                return false;
            }

            linkObject.PrivateDelete();
            return true;
        }

        ///<summary>Role - реализуемые контракты</summary>
        public ICoreObjectWrapperCollection<IContractData> RealizedContract
        {
            get
            {
                return (ICoreObjectWrapperCollection<IContractData>)GetMemberValue(RoleRealizedContract);
            }
        }

        ///<summary>Method Ensure</summary>
        public IContractRealizationData EnsureRoleRealizedContract(IContractData obj)
        {
            // Returns the IContractRealizationData link for the contract, one of the objects
            // listed in ContractRealizationData.
            return (IContractRealizationData)EnsureByRole(RoleRealizedContract, obj);
        }

        ///<summary>Method Get</summary>
        public IContractRealizationData GetRoleRealizedContract(IContractData obj)
        {
            return (IContractRealizationData)GetByRole(RoleRealizedContract, obj);
        }

        ///<summary>Method Remove</summary>
        public Boolean RemoveRoleRealizedContract(IContractData obj)
        {
            // Looks up the realization link for this contract only. Other contracts and their
            // links are untouched.
            IContractRealizationData linkObject = (IContractRealizationData)GetByRole(RoleRealizedContract, obj);
            if (linkObject == null)
            {
                return false;
            }

            // Only the realization link is deleted; the contract object remains.
            linkObject.PrivateDelete();
            return true;
        }

        ///<summary>Role - значения в таблице</summary>
        public ITablePropertyValueData TablePropertyValue
        {
            get
            {
                return (ITablePropertyValueData)GetMemberValue(RoleTablePropertyValue);
            }
            set
            {
                // The value, including null, goes straight to SetMemberValue; this wrapper leaves
                // it to the base class to update the relation.
                SetMemberValue(RoleTablePropertyValue, value);
            }
        }

    }


    /// <summary>
    /// Interface for TablePropertyValueColumnData
    /// </summary>
    public partial interface ITablePropertyValueColumnData : ICoreObject
    {
        Int32 Width { get; set; }

        Welletec.Polynom.Wrapper.Measurements.IMeasureUnitData MeasureUnit { get; set; }

        ITablePropertyDefinitionColumnData TablePropertyDefinitionColumn { get; set; }

        ITablePropertyValueData TablePropertyValue { get; set; }

    }


    /// <summary>
    /// Class of TablePropertyValueColumnData<br />
    /// Name - TablePropertyValueColumnData
    /// </summary>
    public class TablePropertyValueColumnData : CoreObject, ITablePropertyValueColumnData
    {
        /// <summary>
        /// Uses the same default storage type and state as the row wrapper and forwards everything
        /// to CoreObject.
        /// </summary>
        protected TablePropertyValueColumnData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Unchanged) : 
                base(objectManager, cls, identifier, storageType, state)
        { }

        /// <summary>
        /// Deletes this column object through the base PrivateDelete.
        /// </summary>
        public void Delete()
        {
            PrivateDelete();
        }

        /// <summary>
        /// Resolves this type's runtime class each time it is called; the four static accessors
        /// below depend on it.
        /// </summary>
        public static IRunTimeClass RunTimeClass()
        {
            return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(TablePropertyValueColumnData));
        }

        /// <summary>
        /// Slots 0 to 3 must match the column class's member order. Here the TablePropertyValue
        /// role is slot 0, unlike the row class, where it is the last slot.
        /// </summary>
        public static IRunTimeRole RoleTablePropertyValue => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[0];

        public static IRunTimeRole RoleTablePropertyDefinitionColumn => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[1];

        public static IRunTimeAttribute AttributeWidth => (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[2];

        public static IRunTimeRole RoleMeasureUnit => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[3];

        ///<summary>Attribute - Ширина</summary>
        public Int32 Width
        {
            get
            {
                // Unboxes to Int32, so a null or non-integer stored value throws
                // InvalidCastException or NullReferenceException.
                return (Int32)GetMemberValue(AttributeWidth);
            }
            set
            {
                SetMemberValue(AttributeWidth, value);
            }
        }

        ///<summary>Role - Единица измерения</summary>
        public Welletec.Polynom.Wrapper.Measurements.IMeasureUnitData MeasureUnit
        {
            get
            {
                // Returns whatever the base class holds for the measure unit role, cast to the
                // measurement wrapper interface.
                return (Welletec.Polynom.Wrapper.Measurements.IMeasureUnitData)GetMemberValue(RoleMeasureUnit);
            }
            set
            {
                SetMemberValue(RoleMeasureUnit, value);
            }
        }

        ///<summary>Role - описывающий колонку таблицы</summary>
        public ITablePropertyDefinitionColumnData TablePropertyDefinitionColumn
        {
            get
            {
                // Links this value column to the definition column it describes; the setter
                // replaces that reference through SetMemberValue.
                return (ITablePropertyDefinitionColumnData)GetMemberValue(RoleTablePropertyDefinitionColumn);
            }
            set
            {
                SetMemberValue(RoleTablePropertyDefinitionColumn, value);
            }
        }

        ///<summary>Role - объект свойства</summary>
        public ITablePropertyValueData TablePropertyValue
        {
            get
            {
                // The table property value that owns this column, stored as a single-valued role.
                return (ITablePropertyValueData)GetMemberValue(RoleTablePropertyValue);
            }
            set
            {
                SetMemberValue(RoleTablePropertyValue, value);
            }
        }

    }
}
