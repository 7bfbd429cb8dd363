/*
 * Wraps a viewpoint group object on top of BaseGroupData and exposes its stored values as typed C#
 * properties. Each property reads or writes through GetMemberValue and SetMemberValue, keyed by an
 * attribute or role descriptor. Each descriptor is taken by position, 0 to 28, from the AllMembers
 * list of the class returned by RunTimeClass(), so every property depends on that member order
 * staying fixed. Positions 0 to 11 are redeclared with new, hiding the base class's static
 * accessors of the same names. Every descriptor access calls RunTimeClass() again, which asks
 * RunTimeModelManagerFactory for the classifier each time. The Concept,
 * CustomizedAppointedConcept, FormulaTargetQualifier and User roles each come with Ensure, Get and
 * Remove methods that work on the link object joining this group to a given target.
 */
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Security;

namespace Welletec.Polynom.Wrapper.Properties
{
    /// <summary>
    /// Объект реализует интерфейс IViewpointGroupData.
    /// </summary>
    public class ViewpointGroupData : BaseGroupData, IViewpointGroupData, IAbleToHaveClassIdData
    {
        /// <summary>
        /// Protected, so outside code cannot call it with new; only derived types can reach it. The
        /// defaults describe a Persistent, Commited object, and every argument is passed unchanged
        /// to BaseGroupData.
        /// </summary>
        protected ViewpointGroupData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, Engine.Common.Interfaces.ObjectState state = Engine.Common.Interfaces.ObjectState.Commited) : base(objectManager, cls, identifier, storageType, state) { }
        #region IViewpointGroupData Members
        /// <summary>
        /// Получить IRunTimeClass объекта.
        /// </summary>
        public new static IRunTimeClass RunTimeClass() { return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(ViewpointGroupData)); }
        /// <summary>
        /// Доступ к IRunTimeElement - Description объекта.
        /// </summary>
        public new static IRunTimeAttribute AttributeDescription { get { return (IRunTimeAttribute)RunTimeClass().AllMembers[0]; ; } }
        /// <summary>
        /// Доступ к IRunTimeElement - Name объекта.
        /// </summary>
        public new static IRunTimeAttribute AttributeName { get { return (IRunTimeAttribute)RunTimeClass().AllMembers[1]; ; } }
        /// <summary>
        /// Доступ к IRunTimeElement - Id объекта.
        /// </summary>
        public new static IRunTimeAttribute AttributeId { get { return (IRunTimeAttribute)RunTimeClass().AllMembers[2]; ; } }
        /// <summary>
        /// Доступ к IRunTimeElement - ChildNodes объекта.
        /// </summary>
        public new static IRunTimeRole RoleChildNodes { get { return (IRunTimeRole)RunTimeClass().AllMembers[3]; ; } }
        /// <summary>
        /// Доступ к IRunTimeElement - ParentNode объекта.
        /// </summary>
        public new static IRunTimeRole RoleParentNode { get { return (IRunTimeRole)RunTimeClass().AllMembers[4]; ; } }
        /// <summary>
        /// Доступ к IRunTimeElement - WhereRootNode объекта.
        /// </summary>
        public new static IRunTimeRole RoleWhereRootNode { get { return (IRunTimeRole)RunTimeClass().AllMembers[5]; ; } }
        /// <summary>
        /// Доступ к IRunTimeElement - AllParentNodes объекта.
        /// </summary>
        public new static IRunTimeRole RoleAllParentNodes { get { return (IRunTimeRole)RunTimeClass().AllMembers[6]; ; } }
        /// <summary>
        /// Доступ к IRunTimeElement - AllChildNodes объекта.
        /// </summary>
        public new static IRunTimeRole RoleAllChildNodes { get { return (IRunTimeRole)RunTimeClass().AllMembers[7]; ; } }
        /// <summary>
        /// Доступ к IRunTimeElement - CatalogNodeToCatalogNodeData_AllChildNodes объекта.
        /// </summary>
        public new static IRunTimeRole RoleCatalogNodeToCatalogNodeData_AllChildNodes { get { return (IRunTimeRole)RunTimeClass().AllMembers[8]; ; } }
        /// <summary>
        /// Доступ к IRunTimeElement - CatalogNodeToCatalogNodeData_AllParentNodes объекта.
        /// </summary>
        public new static IRunTimeRole RoleCatalogNodeToCatalogNodeData_AllParentNodes { get { return (IRunTimeRole)RunTimeClass().AllMembers[9]; ; } }
        /// <summary>
        /// Доступ к IRunTimeElement - Catalog объекта.
        /// </summary>
        public new static IRunTimeRole RoleCatalog { get { return (IRunTimeRole)RunTimeClass().AllMembers[10]; ; } }
        /// <summary>
        /// Доступ к IRunTimeElement - SerialNumbers объекта.
        /// </summary>
        public new static IRunTimeRole RoleSerialNumbers { get { return (IRunTimeRole)RunTimeClass().AllMembers[11]; ; } }
        /// <summary>
        /// Доступ к IRunTimeElement - ReverseHierarchy объекта.
        /// </summary>
        public static IRunTimeAttribute AttributeReverseHierarchy { get { return (IRunTimeAttribute)RunTimeClass().AllMembers[12]; ; } }
        /// <summary>
        /// Доступ к IRunTimeElement - Concept объекта.
        /// </summary>
        public static IRunTimeRole RoleConcept { get { return (IRunTimeRole)RunTimeClass().AllMembers[13]; ; } }
        /// <summary>
        /// Доступ к IRunTimeElement - AppointedConceptData объекта.
        /// </summary>
        public static IRunTimeRole RoleAppointedConceptData { get { return (IRunTimeRole)RunTimeClass().AllMembers[14]; ; } }
        /// <summary>
        /// Доступ к IRunTimeElement - CustomizedAppointedConcept объекта.
        /// </summary>
        public static IRunTimeRole RoleCustomizedAppointedConcept { get { return (IRunTimeRole)RunTimeClass().AllMembers[15]; ; } }
        /// <summary>
        /// Доступ к IRunTimeElement - OverlappedAppointedConceptData объекта.
        /// </summary>
        public static IRunTimeRole RoleOverlappedAppointedConceptData { get { return (IRunTimeRole)RunTimeClass().AllMembers[16]; ; } }
        /// <summary>
        /// Доступ к IRunTimeElement - Security объекта.
        /// </summary>
        public static IRunTimeRole RoleSecurity { get { return (IRunTimeRole)RunTimeClass().AllMembers[17]; ; } }
        /// <summary>
        /// Доступ к IRunTimeElement - ScopeStoredCondition объекта.
        /// </summary>
        public static IRunTimeRole RoleScopeStoredCondition { get { return (IRunTimeRole)RunTimeClass().AllMembers[18]; ; } }
        /// <summary>
        /// Доступ к IRunTimeElement - FormulaTargetQualifier объекта.
        /// </summary>
        public static IRunTimeRole RoleFormulaTargetQualifier { get { return (IRunTimeRole)RunTimeClass().AllMembers[19]; ; } }
        /// <summary>
        /// Доступ к IRunTimeElement - AppointedFormulaData объекта.
        /// </summary>
        public static IRunTimeRole RoleAppointedFormulaData { get { return (IRunTimeRole)RunTimeClass().AllMembers[20]; ; } }
        /// <summary>
        /// Доступ к IRunTimeElement - TableSettings объекта.
        /// </summary>
        public static IRunTimeRole RoleTableSettings { get { return (IRunTimeRole)RunTimeClass().AllMembers[21]; ; } }
        /// <summary>
        /// Доступ к IRunTimeElement - User объекта.
        /// </summary>
        public static IRunTimeRole RoleUser { get { return (IRunTimeRole)RunTimeClass().AllMembers[22]; ; } }
        /// <summary>
        /// Доступ к IRunTimeElement - UserTableSettingsData объекта.
        /// </summary>
        public static IRunTimeRole RoleUserTableSettingsData { get { return (IRunTimeRole)RunTimeClass().AllMembers[23]; ; } }
        /// <summary>
        /// Доступ к IRunTimeElement - ClassId объекта.
        /// </summary>
        public static IRunTimeAttribute AttributeClassId { get { return (IRunTimeAttribute)RunTimeClass().AllMembers[24]; ; } }
        /// <summary>
        /// Доступ к IRunTimeElement - IconCode объекта.
        /// </summary>
        public static IRunTimeAttribute AttributeIconCode { get { return (IRunTimeAttribute)RunTimeClass().AllMembers[25]; ; } }
        /// <summary>
        /// Доступ к IRunTimeElement - UsersSource объекта.
        /// </summary>
        public static IRunTimeRole RoleUsersSource { get { return (IRunTimeRole)RunTimeClass().AllMembers[26]; ; } }
        /// <summary>
        /// Доступ к IRunTimeElement - UsersInfoStorage объекта.
        /// </summary>
        public static IRunTimeRole RoleUsersInfoStorage { get { return (IRunTimeRole)RunTimeClass().AllMembers[27]; ; } }
        /// <summary>
        /// Доступ к IRunTimeElement - Viewpoints объекта.
        /// </summary>
        public static IRunTimeRole RoleViewpoints { get { return (IRunTimeRole)RunTimeClass().AllMembers[28]; ; } }
        /// <summary>
        /// Stored under the attribute at position 12 of AllMembers.
        /// </summary>
        public bool ReverseHierarchy
        {
            // The unboxing cast throws if GetMemberValue returns null or a boxed value that is not
            // a bool.
            get { return (bool)GetMemberValue(AttributeReverseHierarchy); }
            set { SetMemberValue(AttributeReverseHierarchy, value); }
        }
        /// <summary>
        /// Implements IAbleToHaveClassIdData, using the attribute at position 24.
        /// </summary>
        public string ClassId
        {
            // A reference cast, so a null stored value comes back as null rather than throwing.
            get { return (string)GetMemberValue(AttributeClassId); }
            set { SetMemberValue(AttributeClassId, value); }
        }
        /// <summary>
        /// Uses the attribute at position 25.
        /// </summary>
        public int IconCode
        {
            // As with ReverseHierarchy, the int unboxing cast throws on null or on a boxed value
            // of another type.
            get { return (int)GetMemberValue(AttributeIconCode); }
            set { SetMemberValue(AttributeIconCode, value); }
        }
        /// <summary>
        /// Read-only, because this role has no setter here. Its element type,
        /// IAppointedConceptData, is the type EnsureRoleConcept and GetRoleConcept return as the
        /// link for a concept.
        /// </summary>
        public ICoreObjectWrapperCollection<IAppointedConceptData> AppointedConceptData
        {
            get { return (ICoreObjectWrapperCollection<IAppointedConceptData>)GetMemberValue(RoleAppointedConceptData); }
        }
        /// <summary>
        /// Holds objects of the IAppointedFormulaData type, which EnsureRoleFormulaTargetQualifier
        /// returns as the link for a qualifier.
        /// </summary>
        public ICoreObjectWrapperCollection<IAppointedFormulaData> AppointedFormulaData
        {
            get { return (ICoreObjectWrapperCollection<IAppointedFormulaData>)GetMemberValue(RoleAppointedFormulaData); }
        }
        /// <summary>
        /// The concepts reached through the Concept role. To add or drop one, use EnsureRoleConcept
        /// and RemoveRoleConcept, since the property has no setter.
        /// </summary>
        public ICoreObjectWrapperCollection<IConceptData> Concept
        {
            get { return (ICoreObjectWrapperCollection<IConceptData>)GetMemberValue(RoleConcept); }
        }
        /// <summary>
        /// Passes the role and target to EnsureByRole and casts the result to the link type,
        /// IAppointedConceptData. The explicit cast throws InvalidCastException if a non-null
        /// object of another type comes back.
        /// </summary>
        public IAppointedConceptData EnsureRoleConcept(IConceptData obj) { return (IAppointedConceptData)EnsureByRole(RoleConcept, obj); }
        /// <summary>
        /// Returns the link for obj as found by GetByRole. RemoveRoleConcept reads a null result
        /// here as meaning no link exists.
        /// </summary>
        public IAppointedConceptData GetRoleConcept(IConceptData obj) { return (IAppointedConceptData)GetByRole(RoleConcept, obj); }
        /// <summary>
        /// Returns true only when a link was found and deleted, and false when GetByRole found
        /// none.
        /// </summary>
        public bool RemoveRoleConcept(IConceptData obj)
        {
            IAppointedConceptData _link = (IAppointedConceptData)GetByRole(RoleConcept, obj);
            if (_link is null) return false;
            // Deletes the link object, not the concept passed in as obj.
            _link.PrivateDelete();
            return true;
        }
        /// <summary>
        /// The appointed concepts reached through the CustomizedAppointedConcept role. The link for
        /// each one is an IOverlappedAppointedConceptData, the element type of
        /// OverlappedAppointedConceptData.
        /// </summary>
        public ICoreObjectWrapperCollection<IAppointedConceptData> CustomizedAppointedConcept
        {
            get { return (ICoreObjectWrapperCollection<IAppointedConceptData>)GetMemberValue(RoleCustomizedAppointedConcept); }
        }
        /// <summary>
        /// Same pattern as EnsureRoleConcept, but the target is an appointed concept and the link
        /// is cast to IOverlappedAppointedConceptData.
        /// </summary>
        public IOverlappedAppointedConceptData EnsureRoleCustomizedAppointedConcept(IAppointedConceptData obj) { return (IOverlappedAppointedConceptData)EnsureByRole(RoleCustomizedAppointedConcept, obj); }
        public IOverlappedAppointedConceptData GetRoleCustomizedAppointedConcept(IAppointedConceptData obj) { return (IOverlappedAppointedConceptData)GetByRole(RoleCustomizedAppointedConcept, obj); }
        /// <summary>
        /// Finds the overlapped link for obj and deletes it through PrivateDelete. Returns false,
        /// deleting nothing, when GetByRole gives null.
        /// </summary>
        public bool RemoveRoleCustomizedAppointedConcept(IAppointedConceptData obj)
        {
            IOverlappedAppointedConceptData _link = (IOverlappedAppointedConceptData)GetByRole(RoleCustomizedAppointedConcept, obj);
            if (_link is null) return false;
            _link.PrivateDelete();
            return true;
        }
        /// <summary>
        /// The formula target qualifiers linked to this group. Their links are
        /// IAppointedFormulaData objects.
        /// </summary>
        public ICoreObjectWrapperCollection<IFormulaTargetQualifierData> FormulaTargetQualifier
        {
            get { return (ICoreObjectWrapperCollection<IFormulaTargetQualifierData>)GetMemberValue(RoleFormulaTargetQualifier); }
        }
        /// <summary>
        /// Passes the qualifier to EnsureByRole with RoleFormulaTargetQualifier and casts the
        /// returned link to IAppointedFormulaData.
        /// </summary>
        public IAppointedFormulaData EnsureRoleFormulaTargetQualifier(IFormulaTargetQualifierData obj) { return (IAppointedFormulaData)EnsureByRole(RoleFormulaTargetQualifier, obj); }
        public IAppointedFormulaData GetRoleFormulaTargetQualifier(IFormulaTargetQualifierData obj) { return (IAppointedFormulaData)GetByRole(RoleFormulaTargetQualifier, obj); }
        /// <summary>
        /// Returns false when no link to obj exists. Otherwise it deletes that link, leaving the
        /// qualifier object itself alone, and returns true.
        /// </summary>
        public bool RemoveRoleFormulaTargetQualifier(IFormulaTargetQualifierData obj)
        {
            IAppointedFormulaData _link = (IAppointedFormulaData)GetByRole(RoleFormulaTargetQualifier, obj);
            if (_link is null) return false;
            _link.PrivateDelete();
            return true;
        }
        /// <summary>
        /// Read-only collection of the link objects that EnsureRoleCustomizedAppointedConcept
        /// returns.
        /// </summary>
        public ICoreObjectWrapperCollection<IOverlappedAppointedConceptData> OverlappedAppointedConceptData
        {
            get { return (ICoreObjectWrapperCollection<IOverlappedAppointedConceptData>)GetMemberValue(RoleOverlappedAppointedConceptData); }
        }
        /// <summary>
        /// A single reference rather than a collection, so it can be set directly through
        /// SetMemberValue.
        /// </summary>
        public IStoredConditionData ScopeStoredCondition
        {
            get { return (IStoredConditionData)GetMemberValue(RoleScopeStoredCondition); }
            set { SetMemberValue(RoleScopeStoredCondition, value); }
        }
        /// <summary>
        /// A single reference with a setter. Assigning a new value goes through SetMemberValue
        /// under RoleSecurity.
        /// </summary>
        public IGroupSecurityStorableData Security
        {
            get { return (IGroupSecurityStorableData)GetMemberValue(RoleSecurity); }
            set { SetMemberValue(RoleSecurity, value); }
        }
        /// <summary>
        /// A single reference, stored under the role at position 21.
        /// </summary>
        public IInheritableTableSettingsData TableSettings
        {
            get { return (IInheritableTableSettingsData)GetMemberValue(RoleTableSettings); }
            set { SetMemberValue(RoleTableSettings, value); }
        }
        /// <summary>
        /// The users reached through the User role. Each link is an IUserTableSettingsData, the
        /// element type of UserTableSettingsData.
        /// </summary>
        public ICoreObjectWrapperCollection<IUserData> User
        {
            get { return (ICoreObjectWrapperCollection<IUserData>)GetMemberValue(RoleUser); }
        }
        /// <summary>
        /// Passes the user to EnsureByRole with RoleUser and casts the result to
        /// IUserTableSettingsData, the link for that user.
        /// </summary>
        public IUserTableSettingsData EnsureRoleUser(IUserData obj) { return (IUserTableSettingsData)EnsureByRole(RoleUser, obj); }
        public IUserTableSettingsData GetRoleUser(IUserData obj) { return (IUserTableSettingsData)GetByRole(RoleUser, obj); }
        /// <summary>
        /// Deletes the IUserTableSettingsData link for obj, not the user object. Returns whether a
        /// link was found.
        /// </summary>
        public bool RemoveRoleUser(IUserData obj)
        {
            IUserTableSettingsData _link = (IUserTableSettingsData)GetByRole(RoleUser, obj);
            if (_link is null) return false;
            _link.PrivateDelete();
            return true;
        }
        /// <summary>
        /// Read-only collection of the same IUserTableSettingsData link type that EnsureRoleUser
        /// and GetRoleUser return.
        /// </summary>
        public ICoreObjectWrapperCollection<IUserTableSettingsData> UserTableSettingsData
        {
            get { return (ICoreObjectWrapperCollection<IUserTableSettingsData>)GetMemberValue(RoleUserTableSettingsData); }
        }
        /// <summary>
        /// Read-only. It has no Ensure or Remove helpers here, so changes to it do not go through
        /// this class.
        /// </summary>
        public ICoreObjectWrapperCollection<IViewpointData> Viewpoints
        {
            get { return (ICoreObjectWrapperCollection<IViewpointData>)GetMemberValue(RoleViewpoints); }
        }
        #endregion
    }
}
