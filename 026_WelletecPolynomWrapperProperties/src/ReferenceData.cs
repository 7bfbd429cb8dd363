/*
 * Wraps a runtime-model object so that its attributes and roles can be read and written as typed
 * C# properties. Every instance property passes a static member descriptor to the inherited
 * GetMemberValue or SetMemberValue and casts the result. Each descriptor is fetched by position
 * from the AllMembers list of the runtime class that the factory resolves for this type. The Entry
 * role has extra helpers that look up, ensure or remove the item object tied to a given entry, and
 * deletion goes through the inherited PrivateDelete.
 */
using System;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties
{
    public class ReferenceData : CoreObject, IReferenceData
    {
        /// <summary>
        /// Protected, so only derived code can call it; unless told otherwise the object is
        /// persistent and starts in the New state, and every argument is passed unchanged to
        /// CoreObject.
        /// </summary>
        protected ReferenceData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, Engine.Core.Entity.CoreObjectStorageType storageType = Engine.Core.Entity.CoreObjectStorageType.Persistent, Engine.Common.Interfaces.ObjectState state = Engine.Common.Interfaces.ObjectState.New) : base(objectManager, cls, identifier, storageType, state)
        {
        }

        /// <summary>
        /// Public entry point for removal; it forwards to the inherited PrivateDelete with no
        /// checks of its own.
        /// </summary>
        public void Delete()
        {
            PrivateDelete();
        }

        /// <summary>
        /// Resolved again on each call by asking the factory for the classifier of this Type and
        /// casting it to IRunTimeClass; every descriptor property below calls it, so each member
        /// access does one such lookup.
        /// </summary>
        public static IRunTimeClass RunTimeClass()
        {
            return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(ReferenceData));
        }
        /// <summary>
        /// Indexes 0 to 14 assume the exact order of AllMembers for this class, so they must change
        /// if the model adds, removes or reorders a member, or a cast will fail or pick the wrong
        /// descriptor. Attributes and roles are interleaved (index 1 is a role), so the list is not
        /// grouped by kind.
        /// </summary>
        public static IRunTimeAttribute AttributeId { get { return (IRunTimeAttribute)RunTimeClass().AllMembers[0]; } }
        public static IRunTimeRole RoleScopeStoredCondition { get { return (IRunTimeRole)RunTimeClass().AllMembers[1]; } }
        public static IRunTimeAttribute AttributeDescription { get { return (IRunTimeAttribute)RunTimeClass().AllMembers[2]; } }
        public static IRunTimeAttribute AttributeIconCode { get { return (IRunTimeAttribute)RunTimeClass().AllMembers[3]; } }
        public static IRunTimeAttribute AttributeName { get { return (IRunTimeAttribute)RunTimeClass().AllMembers[4]; } }
        public static IRunTimeRole RoleUsersSource { get { return (IRunTimeRole)RunTimeClass().AllMembers[5]; } }
        public static IRunTimeRole RoleUsersInfoStorage { get { return (IRunTimeRole)RunTimeClass().AllMembers[6]; } }
        public static IRunTimeRole RoleSerialNumbers { get { return (IRunTimeRole)RunTimeClass().AllMembers[7]; } }
        public static IRunTimeRole RoleReferencesManager { get { return (IRunTimeRole)RunTimeClass().AllMembers[8]; } }
        public static IRunTimeRole RoleCatalogs { get { return (IRunTimeRole)RunTimeClass().AllMembers[9]; } }
        public static IRunTimeRole RoleEntry { get { return (IRunTimeRole)RunTimeClass().AllMembers[10]; } }
        public static IRunTimeRole RoleReferenceEntryItemData { get { return (IRunTimeRole)RunTimeClass().AllMembers[11]; } }
        public static IRunTimeRole RoleDocumentCatalog { get { return (IRunTimeRole)RunTimeClass().AllMembers[12]; } }
        public static IRunTimeRole RoleSecurity { get { return (IRunTimeRole)RunTimeClass().AllMembers[13]; } }
        public static IRunTimeRole RoleViewpointCatalog { get { return (IRunTimeRole)RunTimeClass().AllMembers[14]; } }
        public string Description
        {
            get { return (string)GetMemberValue(AttributeDescription); }
            set { SetMemberValue(AttributeDescription, value); }
        }
        public int IconCode
        {
            // Unboxing to int throws if the stored value is null or of another type, whereas the
            // string casts give null for a null value.
            get { return (int)GetMemberValue(AttributeIconCode); }
            set { SetMemberValue(AttributeIconCode, value); }
        }
        public string Name
        {
            get { return (string)GetMemberValue(AttributeName); }
            set { SetMemberValue(AttributeName, value); }
        }
        public Guid Id
        {
            get { return (Guid)GetMemberValue(AttributeId); }
            set { SetMemberValue(AttributeId, value); }
        }
        /// <summary>
        /// Collection roles expose only a getter here; there is no setter to replace the
        /// collection.
        /// </summary>
        public ICoreObjectWrapperCollection<ICatalogData> Catalogs { get { return (ICoreObjectWrapperCollection<ICatalogData>)GetMemberValue(RoleCatalogs); } }
        public IDocumentCatalogData DocumentCatalog
        {
            get { return (IDocumentCatalogData)GetMemberValue(RoleDocumentCatalog); }
            set { SetMemberValue(RoleDocumentCatalog, value); }
        }
        public ICoreObjectWrapperCollection<IReferenceEntryData> Entry { get { return (ICoreObjectWrapperCollection<IReferenceEntryData>)GetMemberValue(RoleEntry); } }
        /// <summary>
        /// Both helpers pass the entry as the key for RoleEntry and cast the result to
        /// IReferenceEntryItemData, so the caller receives the item tied to that entry rather than
        /// the entry itself.
        /// </summary>
        public IReferenceEntryItemData EnsureRoleEntry(IReferenceEntryData obj) { return (IReferenceEntryItemData)EnsureByRole(RoleEntry, obj); }
        public IReferenceEntryItemData GetRoleEntry(IReferenceEntryData obj) { return (IReferenceEntryItemData)GetByRole(RoleEntry, obj); }
        /// <summary>
        /// Returns false with no side effects when GetByRole finds no item for the entry. Otherwise
        /// it calls PrivateDelete on that item only, not on the entry passed in, and returns true.
        /// </summary>
        public bool RemoveRoleEntry(IReferenceEntryData obj)
        {
            var result = (IReferenceEntryItemData)GetByRole(RoleEntry, obj);
            if (result == null) return false;
            result.PrivateDelete();
            return true;
        }
        public ICoreObjectWrapperCollection<IReferenceEntryItemData> ReferenceEntryItemData { get { return (ICoreObjectWrapperCollection<IReferenceEntryItemData>)GetMemberValue(RoleReferenceEntryItemData); } }
        public IReferencesManagerData ReferencesManager
        {
            get { return (IReferencesManagerData)GetMemberValue(RoleReferencesManager); }
            set { SetMemberValue(RoleReferencesManager, value); }
        }
        public IStoredConditionData ScopeStoredCondition
        {
            get { return (IStoredConditionData)GetMemberValue(RoleScopeStoredCondition); }
            set { SetMemberValue(RoleScopeStoredCondition, value); }
        }
        public IReferenceSecurityData Security
        {
            get { return (IReferenceSecurityData)GetMemberValue(RoleSecurity); }
            set { SetMemberValue(RoleSecurity, value); }
        }
        public IViewpointCatalogData ViewpointCatalog
        {
            get { return (IViewpointCatalogData)GetMemberValue(RoleViewpointCatalog); }
            set { SetMemberValue(RoleViewpointCatalog, value); }
        }
    }
}
