/*
 * Presents a runtime-model object as typed C# properties, backed by the member slots of its
 * runtime class. Every accessor first resolves that class through RunTimeClass(), picks a member
 * by its fixed position in AllMembers, and then reads or writes it through the base object's
 * GetMemberValue or SetMemberValue. Many-valued roles appear as wrapper collections. Five of those
 * roles also have Ensure, Get and Remove helpers, each working on the link object that joins this
 * object to a given partner, and each link type also has its own collection property. Deletion, of
 * this object or of a link, goes through PrivateDelete.
 */
using System;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Metamodel;
using Welletec.Polynom.Engine.Metamodel.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties
{
    public class ViewpointTableDefinitionData: CoreObject, IViewpointTableDefinitionData
    {
        /// <summary>
        /// Being protected, this constructor can be called only from this class or a subclass. It
        /// passes the object manager, runtime class and identifier to CoreObject unchanged, along
        /// with the Persistent and Reading defaults unless the caller overrides them.
        /// </summary>
        protected ViewpointTableDefinitionData(ICoreObjectManager objectManager, IRunTimeClass cls, Engine.Common.Identificable.CoreObjectIdentifier identifier,
            CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, Engine.Common.Interfaces.ObjectState state = Engine.Common.Interfaces.ObjectState.Reading) :
            base(objectManager, cls, identifier, storageType, state)
        { }

        /// <summary>
        /// Public entry point for deleting this object, which delegates to the inherited
        /// PrivateDelete.
        /// </summary>
        public void Delete()
        {
            this.PrivateDelete();
        }
        /// <summary>
        /// Looks up the runtime classifier by this wrapper's Type and casts it to IRunTimeClass, so
        /// it throws InvalidCastException if the classifier is some other kind. Every role and
        /// attribute accessor below calls this again on each access, so nothing is cached here.
        /// </summary>
        public static IRunTimeClass RunTimeClass()
        {
            return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(ViewpointTableDefinitionData));
        }
        /// <summary>
        /// Indexes 0 to 13 are positions in AllMembers and must follow the runtime class's member
        /// order exactly. For example, if one member were inserted before Id, AttributeId would
        /// read slot 2 and get the wrong member, and the cast to IRunTimeAttribute could throw.
        /// </summary>
        public static IRunTimeRole RolePropDef { get { return (IRunTimeRole)RunTimeClass().AllMembers[0]; } }
        public static IRunTimeRole RoleDirectPropValueData { get { return (IRunTimeRole)RunTimeClass().AllMembers[1]; } }
        public static IRunTimeAttribute AttributeId { get { return (IRunTimeAttribute)RunTimeClass().AllMembers[2]; } }
        public static IRunTimeAttribute AttributeHash { get { return (IRunTimeAttribute)RunTimeClass().AllMembers[3]; } }
        public static IRunTimeRole RoleRealizedContract { get { return (IRunTimeRole)RunTimeClass().AllMembers[4]; } }
        public static IRunTimeRole RoleContractRealizationData { get { return (IRunTimeRole)RunTimeClass().AllMembers[5]; } }
        public static IRunTimeRole RoleCompatibilityConditions { get { return (IRunTimeRole)RunTimeClass().AllMembers[6]; } }
        public static IRunTimeRole RoleContractPropertySource { get { return (IRunTimeRole)RunTimeClass().AllMembers[7]; } }
        public static IRunTimeRole RoleContractPropValueData { get { return (IRunTimeRole)RunTimeClass().AllMembers[8]; } }
        public static IRunTimeRole RolePropertyQualifier { get { return (IRunTimeRole)RunTimeClass().AllMembers[9]; } }
        public static IRunTimeRole RolePropertyImplementationData { get { return (IRunTimeRole)RunTimeClass().AllMembers[10]; } }
        public static IRunTimeRole RoleDirectFormulaSource { get { return (IRunTimeRole)RunTimeClass().AllMembers[11]; } }
        public static IRunTimeRole RoleOwnerFormulaData { get { return (IRunTimeRole)RunTimeClass().AllMembers[12]; } }
        public static IRunTimeRole RoleElementFactory { get { return (IRunTimeRole)RunTimeClass().AllMembers[13]; } }
        /// <summary>
        /// The getter unboxes the stored value to int, so it throws if the member holds null or a
        /// boxed value of a different type.
        /// </summary>
        public int Hash
        {
            get { return (int)this.GetMemberValue(AttributeHash); }
            set { this.SetMemberValue(AttributeHash, value); }
        }
        /// <summary>
        /// Same unboxing rule as Hash: a null or non-Guid stored value makes the getter throw.
        /// </summary>
        public Guid Id
        {
            get { return (Guid)this.GetMemberValue(AttributeId); }
            set { this.SetMemberValue(AttributeId, value); }
        }
        /// <summary>
        /// Read-only: the collection itself comes from the member value, and there is no setter to
        /// replace it.
        /// </summary>
        public ICoreObjectWrapperCollection<ICompatibilityConditionForPropertyOwnerData> CompatibilityConditions { get { return (ICoreObjectWrapperCollection<ICompatibilityConditionForPropertyOwnerData>)this.GetMemberValue(RoleCompatibilityConditions); } }
        public ICoreObjectWrapperCollection<IContractPropertySourceData> ContractPropertySource { get { return (ICoreObjectWrapperCollection<IContractPropertySourceData>)this.GetMemberValue(RoleContractPropertySource); } }
        /// <summary>
        /// Returns the link object for the given source, cast to IContractPropValueData; what
        /// EnsureByRole does when no link exists yet is decided in the base class.
        /// </summary>
        public IContractPropValueData EnsureRoleContractPropertySource(IContractPropertySourceData obj)
        { return (IContractPropValueData)this.EnsureByRole(RoleContractPropertySource, obj); }

        /// <summary>
        /// Returns the link to obj, or null when none exists, which is the case the Remove method
        /// below tests for.
        /// </summary>
        public IContractPropValueData GetRoleContractPropertySource(IContractPropertySourceData obj)
        { return (IContractPropValueData)this.GetByRole(RoleContractPropertySource, obj); }

        /// <summary>
        /// Deletes only the link object found for obj, not obj itself. It returns false when there
        /// is no link, so calling it twice for the same partner gives true and then false.
        /// </summary>
        public bool RemoveRoleContractPropertySource(IContractPropertySourceData obj)
        {
            var relObj = (IContractPropValueData)this.GetByRole(RoleContractPropertySource, obj);
            if (relObj == null) return false;
            relObj.PrivateDelete();
            return true;
        }

        /// <summary>
        /// Holds the link objects of the ContractPropertySource role, the same type returned by its
        /// Ensure and Get helpers.
        /// </summary>
        public ICoreObjectWrapperCollection<IContractPropValueData> ContractPropValueData { get { return (ICoreObjectWrapperCollection<IContractPropValueData>)this.GetMemberValue(RoleContractPropValueData); } }
        public ICoreObjectWrapperCollection<IContractRealizationData> ContractRealizationData { get { return (ICoreObjectWrapperCollection<IContractRealizationData>)this.GetMemberValue(RoleContractRealizationData); } }
        /// <summary>
        /// Has the same element type as ContractPropertySource but reads a different role, and its
        /// links are IOwnerFormulaData rather than IContractPropValueData.
        /// </summary>
        public ICoreObjectWrapperCollection<IContractPropertySourceData> DirectFormulaSource { get { return (ICoreObjectWrapperCollection<IContractPropertySourceData>)this.GetMemberValue(RoleDirectFormulaSource); } }
        public IOwnerFormulaData EnsureRoleDirectFormulaSource(IContractPropertySourceData obj)
        { return (IOwnerFormulaData)this.EnsureByRole(RoleDirectFormulaSource, obj); }

        public IOwnerFormulaData GetRoleDirectFormulaSource(IContractPropertySourceData obj)
        { return (IOwnerFormulaData)this.GetByRole(RoleDirectFormulaSource, obj); }

        /// <summary>
        /// Same pattern as the other Remove helpers: look up the link, return false if it is
        /// missing, otherwise delete the link and return true.
        /// </summary>
        public bool RemoveRoleDirectFormulaSource(IContractPropertySourceData obj)
        {
            var relObj = (IOwnerFormulaData)this.GetByRole(RoleDirectFormulaSource, obj);
            if (relObj == null) return false;
            relObj.PrivateDelete();
            return true;
        }

        /// <summary>
        /// Collection of the links created through the PropDef helpers.
        /// </summary>
        public ICoreObjectWrapperCollection<IDirectPropValueData> DirectPropValueData { get { return (ICoreObjectWrapperCollection<IDirectPropValueData>)this.GetMemberValue(RoleDirectPropValueData); } }
        /// <summary>
        /// The only role here with a setter, so it is single-valued; a null stored value comes back
        /// as null because the cast is a reference cast.
        /// </summary>
        public IElementFactoryData ElementFactory {
            get { return (IElementFactoryData)this.GetMemberValue(RoleElementFactory); }
            set { this.SetMemberValue(RoleElementFactory, value); }
        }
        public ICoreObjectWrapperCollection<IOwnerFormulaData> OwnerFormulaData { get { return (ICoreObjectWrapperCollection<IOwnerFormulaData>)this.GetMemberValue(RoleOwnerFormulaData); } }
        public ICoreObjectWrapperCollection<IPropertyDefinitionData> PropDef { get { return (ICoreObjectWrapperCollection<IPropertyDefinitionData>)this.GetMemberValue(RolePropDef); } }
        /// <summary>
        /// For PropDef, each link is an IDirectPropValueData.
        /// </summary>
        public IDirectPropValueData EnsureRolePropDef(IPropertyDefinitionData obj)
        { return (IDirectPropValueData)this.EnsureByRole(RolePropDef, obj); }

        public IDirectPropValueData GetRolePropDef(IPropertyDefinitionData obj)
        { return (IDirectPropValueData)this.GetByRole(RolePropDef, obj); }

        /// <summary>
        /// Removes the property-definition link, leaving the IPropertyDefinitionData object in
        /// place.
        /// </summary>
        public bool RemoveRolePropDef(IPropertyDefinitionData obj)
        {
            var relObj = (IDirectPropValueData)this.GetByRole(RolePropDef, obj);
            if (relObj == null) return false;
            relObj.PrivateDelete();
            return true;
        }

        public ICoreObjectWrapperCollection<IPropertyImplementationData> PropertyImplementationData { get { return (ICoreObjectWrapperCollection<IPropertyImplementationData>)this.GetMemberValue(RolePropertyImplementationData); } }
        public ICoreObjectWrapperCollection<IPropertyQualifierData> PropertyQualifier { get { return (ICoreObjectWrapperCollection<IPropertyQualifierData>)this.GetMemberValue(RolePropertyQualifier); } }
        /// <summary>
        /// For PropertyQualifier, each link is an IPropertyImplementationData, and those links are
        /// also listed by PropertyImplementationData.
        /// </summary>
        public IPropertyImplementationData EnsureRolePropertyQualifier(IPropertyQualifierData obj)
        { return (IPropertyImplementationData)this.EnsureByRole(RolePropertyQualifier, obj); }

        public IPropertyImplementationData GetRolePropertyQualifier(IPropertyQualifierData obj)
        { return (IPropertyImplementationData)this.GetByRole(RolePropertyQualifier, obj); }

        public bool RemoveRolePropertyQualifier(IPropertyQualifierData obj)
        {
            var relObj = (IPropertyImplementationData)this.GetByRole(RolePropertyQualifier, obj);
            if (relObj == null) return false;
            relObj.PrivateDelete();
            return true;
        }

        public ICoreObjectWrapperCollection<IContractData> RealizedContract { get { return (ICoreObjectWrapperCollection<IContractData>)this.GetMemberValue(RoleRealizedContract); } }
        /// <summary>
        /// For RealizedContract, each link is an IContractRealizationData, and those links are also
        /// listed by ContractRealizationData.
        /// </summary>
        public IContractRealizationData EnsureRoleRealizedContract(IContractData obj)
        { return (IContractRealizationData)this.EnsureByRole(RoleRealizedContract, obj); }

        public IContractRealizationData GetRoleRealizedContract(IContractData obj)
        { return (IContractRealizationData)this.GetByRole(RoleRealizedContract, obj); }

        /// <summary>
        /// Returns true only after the realization link has been deleted; the contract object
        /// stays.
        /// </summary>
        public bool RemoveRoleRealizedContract(IContractData obj)
        {
            var relObj = (IContractRealizationData)this.GetByRole(RoleRealizedContract, obj);
            if (relObj == null) return false;
            relObj.PrivateDelete();
            return true;
        }

    }
}
