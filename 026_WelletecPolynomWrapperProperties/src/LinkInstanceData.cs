/*
 * Typed wrapper over a core object whose class is looked up in the runtime model for this CLR
 * type. Static accessors pick that class's roles and attributes by fixed position in its
 * AllMembers list, and instance properties read and write member values through the base
 * CoreObject with those descriptors. Collection roles that have an associated link object also get
 * Ensure, Get and Remove helpers built on EnsureByRole and GetByRole; removing deletes the link
 * object found for a target. A static prefetch method loads, in batches and read-only, the source
 * and destination link data of many instances and the objects those link data point at.
 */
namespace Welletec.Polynom.Wrapper.Properties;
using global::System;
using global::System.Linq;
using global::System.Linq.Expressions;
using global::System.Collections.Generic;
using global::System.Collections.Concurrent;
using global::System.Collections.ObjectModel;
using global::System.Diagnostics.CodeAnalysis;
using global::Welletec.Polynom.Common.Subscriptions;
using global::Welletec.Polynom.Engine.Common.Identificable;
using global::Welletec.Polynom.Engine.DataLayer;
using global::Welletec.Polynom.Engine.Common.Interfaces;
using global::Welletec.Polynom.Engine.Core.Interfaces;
using global::Welletec.Polynom.Engine.Core.Entity;
using global::Welletec.Polynom.Engine.Core.Entity.Object;
using global::Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using global::Welletec.Polynom.Engine.Runtimemodel.Classes;
using global::Welletec.Polynom.Engine.Metamodel.Interfaces;
using global::Welletec.Polynom.Tools;
    public class LinkInstanceData: CoreObject, ILinkInstanceData
    {
        public static void PrefetchRightCalculationMembers(IEnumerable<ICoreObject> coreObjects)
        {
            // Materialized once so the input is enumerated a single time and can be counted and
            // reused by the later fetches.
            List<ICoreObject> list = coreObjects.ToList();
            if (list.Count == 0)
                return;
            // The manager of the first object is used for every object in the list.
            ICoreObjectManager manager = list.First().ObjectManager;
            // The second argument true is passed for both roles. Union drops duplicates under
            // default equality. Example: three instances with source refs A, B, C and destination
            // refs D, A, E give five references A, B, C, D, E, so a link shared by two instances
            // is requested once.
            var intref = list.Select(o => ((LinkInstanceData)o).GetMemberReference(RoleSrcLink, true))
                .Union(list.Select(o => ((LinkInstanceData)o).GetMemberReference(RoleDstLink, true)))
                .ToList();
            var datalinks = manager.GetObjects(intref, DataObjectLoadType.AsReadOnly);
            // This Select is lazy; it runs, casting each loaded object to LinkData, only when
            // GetObjects on the next line enumerates it.
            var linkdatamem = datalinks.Select(o => ((LinkData)o).GetMemberReference(LinkData.RoleLinkedItem, true));
            manager.GetObjects(linkdatamem, DataObjectLoadType.AsReadOnly);
            // Batch-fetches the four roles of the loaded link data: linked item, definition end,
            // source and destination.
            manager.FetchRoleObjects(datalinks, LinkData.RoleLinkedItem, DataObjectLoadType.AsReadOnly);
            manager.FetchRoleObjects(datalinks, LinkData.RoleLinkDefEnd, DataObjectLoadType.AsReadOnly);
            manager.FetchRoleObjects(datalinks, LinkData.RoleSrcLink, DataObjectLoadType.AsReadOnly);
            manager.FetchRoleObjects(datalinks, LinkData.RoleDstLink, DataObjectLoadType.AsReadOnly);
            // Last come the instances' own source link, destination link and property definition
            // roles.
            manager.FetchRoleObjects(list, RoleSrcLink, DataObjectLoadType.AsReadOnly);
            manager.FetchRoleObjects(list, RoleDstLink, DataObjectLoadType.AsReadOnly);
            manager.FetchRoleObjects(list, RolePropDef, DataObjectLoadType.AsReadOnly);
       }

        /// <summary>
        /// Protected, so it is reached only from derived types or by reflection. The defaults
        /// describe a persistent object with no pending changes.
        /// </summary>
        protected LinkInstanceData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.NotModified) : base(objectManager, cls, identifier, storageType, state)
        {
        }
        /// <summary>
        /// Public entry point that forwards to the base PrivateDelete.
        /// </summary>
        public void Delete()
        {
            PrivateDelete();
        }

        /// <summary>
        /// Resolves the classifier through the factory on every call. Each static role and
        /// attribute accessor below calls it once per access.
        /// </summary>
        public static IRunTimeClass RunTimeClass()
        {
            return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(LinkInstanceData));
        }

        /// <summary>
        /// Indexes 0 to 15 in these accessors must match the order of the runtime class's
        /// AllMembers. If that order changes, an accessor returns the wrong member or its cast
        /// throws.
        /// </summary>
        public static IRunTimeRole RolePropDef
        {
            get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[0]; }
        }
        public static IRunTimeRole RoleDirectPropValueData
        {
            get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[1]; }
        }
        public static IRunTimeAttribute AttributeId
        {
            get { return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[2]; }
        }
        public static IRunTimeAttribute AttributeHash
        {
            get { return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[3]; }
        }
        public static IRunTimeRole RoleRealizedContract
        {
            get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[4]; }
        }
        public static IRunTimeRole RoleContractRealizationData
        {
            get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[5]; }
        }
        public static IRunTimeRole RoleCompatibilityConditions
        {
            get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[6]; }
        }
        public static IRunTimeRole RoleContractPropertySource
        {
            get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[7]; }
        }
        public static IRunTimeRole RoleContractPropValueData
        {
            get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[8]; }
        }
        public static IRunTimeRole RolePropertyQualifier
        {
            get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[9]; }
        }
        public static IRunTimeRole RolePropertyImplementationData
        {
            get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[10]; }
        }
        public static IRunTimeRole RoleDirectFormulaSource
        {
            get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[11]; }
        }
        public static IRunTimeRole RoleOwnerFormulaData
        {
            get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[12]; }
        }
        public static IRunTimeRole RoleSrcLink
        {
            get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[13]; }
        }
        public static IRunTimeRole RoleDstLink
        {
            get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[14]; }
        }
        public static IRunTimeRole RoleClonedPropertyImpl
        {
            get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[15]; }
        }
        /// <summary>
        /// GetMemberValue returns an object that is unboxed here. A null value throws
        /// NullReferenceException, and a value that is not a boxed int throws InvalidCastException.
        /// </summary>
        public int Hash
        {
            get { return (int)(GetMemberValue(AttributeHash)); }
            set { SetMemberValue(AttributeHash, value); }
        }
        /// <summary>
        /// Unboxed the same way as Hash, so the stored value must be a boxed Guid.
        /// </summary>
        public Guid Id
        {
            get { return (Guid)(GetMemberValue(AttributeId)); }
            set { SetMemberValue(AttributeId, value); }
        }
        /// <summary>
        /// Collection roles have no setter. Their contents change through the returned collection
        /// or the Ensure and Remove helpers.
        /// </summary>
        public ICoreObjectWrapperCollection<IPropertyImplementationData> ClonedPropertyImpl
        {
            get { return (ICoreObjectWrapperCollection<IPropertyImplementationData>)(GetMemberValue(RoleClonedPropertyImpl )); }
        }
        public ICoreObjectWrapperCollection<ICompatibilityConditionForPropertyOwnerData> CompatibilityConditions
        {
            get { return (ICoreObjectWrapperCollection<ICompatibilityConditionForPropertyOwnerData>)(GetMemberValue(RoleCompatibilityConditions )); }
        }
        public ICoreObjectWrapperCollection<IContractPropertySourceData> ContractPropertySource
        {
            get { return (ICoreObjectWrapperCollection<IContractPropertySourceData>)(GetMemberValue(RoleContractPropertySource )); }
        }
        /// <summary>
        /// Returns the object EnsureByRole gives for this target, cast to the association type
        /// IContractPropValueData, not the target itself.
        /// </summary>
        public IContractPropValueData EnsureRoleContractPropertySource(IContractPropertySourceData obj)
        {
            return (IContractPropValueData)EnsureByRole(RoleContractPropertySource, obj);
        }
        /// <summary>
        /// A (T) cast of null stays null, so a missing association comes back as null rather than
        /// throwing.
        /// </summary>
        public IContractPropValueData GetRoleContractPropertySource(IContractPropertySourceData obj)
        {
            return (IContractPropValueData)GetByRole(RoleContractPropertySource, obj);
        }
        /// <summary>
        /// Returns false when GetByRole finds no association object. Otherwise that association
        /// object is deleted with PrivateDelete; obj itself is not deleted.
        /// </summary>
        public bool RemoveRoleContractPropertySource(IContractPropertySourceData obj)
        {
            var len = (IContractPropValueData)GetByRole(RoleContractPropertySource, obj);
            if (len == null)
                return false;
            len.PrivateDelete();
            return true;
        }
        public ICoreObjectWrapperCollection<IContractPropValueData> ContractPropValueData
        {
            get { return (ICoreObjectWrapperCollection<IContractPropValueData>)(GetMemberValue(RoleContractPropValueData )); }
        }
        public ICoreObjectWrapperCollection<IContractRealizationData> ContractRealizationData
        {
            get { return (ICoreObjectWrapperCollection<IContractRealizationData>)(GetMemberValue(RoleContractRealizationData )); }
        }
        public ICoreObjectWrapperCollection<IContractPropertySourceData> DirectFormulaSource
        {
            get { return (ICoreObjectWrapperCollection<IContractPropertySourceData>)(GetMemberValue(RoleDirectFormulaSource )); }
        }
        /// <summary>
        /// Same pattern as the contract property source helpers, but the association type is
        /// IOwnerFormulaData.
        /// </summary>
        public IOwnerFormulaData EnsureRoleDirectFormulaSource(IContractPropertySourceData obj)
        {
            return (IOwnerFormulaData)EnsureByRole(RoleDirectFormulaSource, obj);
        }
        public IOwnerFormulaData GetRoleDirectFormulaSource(IContractPropertySourceData obj)
        {
            return (IOwnerFormulaData)GetByRole(RoleDirectFormulaSource, obj);
        }
        public bool RemoveRoleDirectFormulaSource(IContractPropertySourceData obj)
        {
            // A null result means no association exists, and nothing is deleted.
            var len = (IOwnerFormulaData)GetByRole(RoleDirectFormulaSource, obj);
            if (len == null)
                return false;
            len.PrivateDelete();
            return true;
        }
        public ICoreObjectWrapperCollection<IDirectPropValueData> DirectPropValueData
        {
            get { return (ICoreObjectWrapperCollection<IDirectPropValueData>)(GetMemberValue(RoleDirectPropValueData )); }
        }
        /// <summary>
        /// Single-valued role read and written directly. It is one of the two roles whose link data
        /// the prefetch method loads.
        /// </summary>
        public ILinkData DstLink
        {
            get { return (ILinkData)(GetMemberValue(RoleDstLink )); }
            set { SetMemberValue(RoleDstLink, value); }
        }
        public ICoreObjectWrapperCollection<IOwnerFormulaData> OwnerFormulaData
        {
            get { return (ICoreObjectWrapperCollection<IOwnerFormulaData>)(GetMemberValue(RoleOwnerFormulaData )); }
        }
        public ICoreObjectWrapperCollection<IPropertyDefinitionData> PropDef
        {
            get { return (ICoreObjectWrapperCollection<IPropertyDefinitionData>)(GetMemberValue(RolePropDef )); }
        }
        /// <summary>
        /// The association object between this instance and a property definition has type
        /// IDirectPropValueData.
        /// </summary>
        public IDirectPropValueData EnsureRolePropDef(IPropertyDefinitionData obj)
        {
            return (IDirectPropValueData)EnsureByRole(RolePropDef, obj);
        }
        public IDirectPropValueData GetRolePropDef(IPropertyDefinitionData obj)
        {
            return (IDirectPropValueData)GetByRole(RolePropDef, obj);
        }
        public bool RemoveRolePropDef(IPropertyDefinitionData obj)
        {
            // Only the association object is deleted; the property definition passed in is left
            // untouched.
            var len = (IDirectPropValueData)GetByRole(RolePropDef, obj);
            if (len == null)
                return false;
            len.PrivateDelete();
            return true;
        }
        public ICoreObjectWrapperCollection<IPropertyImplementationData> PropertyImplementationData
        {
            get { return (ICoreObjectWrapperCollection<IPropertyImplementationData>)(GetMemberValue(RolePropertyImplementationData )); }
        }
        public ICoreObjectWrapperCollection<IPropertyQualifierData> PropertyQualifier
        {
            get { return (ICoreObjectWrapperCollection<IPropertyQualifierData>)(GetMemberValue(RolePropertyQualifier )); }
        }
        /// <summary>
        /// The association object for a qualifier has type IPropertyImplementationData, the same
        /// type held in PropertyImplementationData.
        /// </summary>
        public IPropertyImplementationData EnsureRolePropertyQualifier(IPropertyQualifierData obj)
        {
            return (IPropertyImplementationData)EnsureByRole(RolePropertyQualifier, obj);
        }
        public IPropertyImplementationData GetRolePropertyQualifier(IPropertyQualifierData obj)
        {
            return (IPropertyImplementationData)GetByRole(RolePropertyQualifier, obj);
        }
        public bool RemoveRolePropertyQualifier(IPropertyQualifierData obj)
        {
            // Returns false when the qualifier has no association with this instance.
            var len = (IPropertyImplementationData)GetByRole(RolePropertyQualifier, obj);
            if (len == null)
                return false;
            len.PrivateDelete();
            return true;
        }
        public ICoreObjectWrapperCollection<IContractData> RealizedContract
        {
            get { return (ICoreObjectWrapperCollection<IContractData>)(GetMemberValue(RoleRealizedContract )); }
        }
        /// <summary>
        /// The association object for a contract has type IContractRealizationData, the same type
        /// held in ContractRealizationData.
        /// </summary>
        public IContractRealizationData EnsureRoleRealizedContract(IContractData obj)
        {
            return (IContractRealizationData)EnsureByRole(RoleRealizedContract, obj);
        }
        public IContractRealizationData GetRoleRealizedContract(IContractData obj)
        {
            return (IContractRealizationData)GetByRole(RoleRealizedContract, obj);
        }
        public bool RemoveRoleRealizedContract(IContractData obj)
        {
            // Removal deletes the realization object, not the contract passed in.
            var len = (IContractRealizationData)GetByRole(RoleRealizedContract, obj);
            if (len == null)
                return false;
            len.PrivateDelete();
            return true;
        }
        /// <summary>
        /// The source-side counterpart of DstLink. The prefetch method loads both sides of these
        /// links together.
        /// </summary>
        public ILinkData SrcLink
        {
            get { return (ILinkData)(GetMemberValue(RoleSrcLink )); }
            set { SetMemberValue(RoleSrcLink, value); }
        }
}
