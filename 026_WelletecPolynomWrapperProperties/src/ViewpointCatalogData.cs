/*
 * Wraps one object of the runtime model with typed C# members. Static accessors resolve this
 * class's runtime classifier and pick each attribute or role by its fixed position in AllMembers.
 * Instance properties read and write values through the base class's GetMemberValue and
 * SetMemberValue, keyed by those members. Many-to-many roles also get Ensure, Get and Remove
 * methods that work through EnsureByRole and GetByRole and return the link object joining this
 * catalog to the given target. Every static accessor calls RunTimeClass again, so nothing is
 * cached in this class.
 */
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Security;

namespace Welletec.Polynom.Wrapper.Properties {
	public class ViewpointCatalogData : BaseCatalogData, IViewpointCatalogData, IAbleToHaveClassIdData {
		/// <summary>
		/// The constructor is protected, so instances are built elsewhere. By default the object is
		/// persistent and starts in the Virtual state, and these values pass straight to the base
		/// class.
		/// </summary>
		protected ViewpointCatalogData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Virtual) : base(objectManager, cls, identifier, storageType, state) {}

		/// <summary>
		/// Looks up the classifier registered for this CLR type and casts it to IRunTimeClass,
		/// which every member accessor below relies on.
		/// </summary>
		public static IRunTimeClass RunTimeClass() { return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(ViewpointCatalogData)); }
		/// <summary>
		/// The indices 0 to 20 must match the order of AllMembers exactly. If the model's member
		/// order changes, an accessor returns the wrong member, or its cast to IRunTimeAttribute or
		/// IRunTimeRole throws InvalidCastException.
		/// </summary>
		public static IRunTimeAttribute AttributeName { get { return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[0]; } }
		public static IRunTimeAttribute AttributeId { get { return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[1]; } }
		public static IRunTimeRole RoleRootNodes { get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[2]; } }
		public static IRunTimeRole RoleAllCatalogNodes { get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[3]; } }
		public static IRunTimeRole RoleSerialNumbers { get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[4]; } }
		public static IRunTimeAttribute AttributeReverseHierarchy { get { return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[5]; } }
		/// <summary>
		/// The getter unboxes the stored value with a cast, so the member must hold a boolean when
		/// it is read.
		/// </summary>
		public bool ReverseHierarchy { get { return (bool)GetMemberValue(AttributeReverseHierarchy); } set { SetMemberValue(AttributeReverseHierarchy, value); } }
		public static IRunTimeRole RoleConcept { get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[6]; } }
		public static IRunTimeRole RoleAppointedConceptData { get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[7]; } }
		public static IRunTimeRole RoleCustomizedAppointedConcept { get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[8]; } }
		public static IRunTimeRole RoleOverlappedAppointedConceptData { get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[9]; } }
		public static IRunTimeRole RoleSecurity { get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[10]; } }
		public static IRunTimeRole RoleScopeStoredCondition { get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[11]; } }
		public static IRunTimeRole RoleFormulaTargetQualifier { get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[12]; } }
		public static IRunTimeRole RoleAppointedFormulaData { get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[13]; } }
		public static IRunTimeRole RoleTableSettings { get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[14]; } }
		public static IRunTimeRole RoleUser { get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[15]; } }
		public static IRunTimeRole RoleUserTableSettingsData { get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[16]; } }
		public static IRunTimeAttribute AttributeClassId { get { return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[17]; } }
		/// <summary>
		/// Strings are read with a reference cast, so a missing value comes back as null rather
		/// than throwing.
		/// </summary>
		public string ClassId { get { return (string)GetMemberValue(AttributeClassId); } set { SetMemberValue(AttributeClassId, value); } }
		public static IRunTimeRole RoleUsersSource { get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[18]; } }
		public static IRunTimeRole RoleUsersInfoStorage { get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[19]; } }
		public static IRunTimeRole RoleStandardReference { get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[20]; } }
		/// <summary>
		/// Read-only collection of the link objects. They are created and removed through the
		/// Ensure and Remove methods for the Concept role, not through this property.
		/// </summary>
		public ICoreObjectWrapperCollection<IAppointedConceptData> AppointedConceptData { get { return (ICoreObjectWrapperCollection<IAppointedConceptData>)GetMemberValue(RoleAppointedConceptData); } }
		public ICoreObjectWrapperCollection<IAppointedFormulaData> AppointedFormulaData { get { return (ICoreObjectWrapperCollection<IAppointedFormulaData>)GetMemberValue(RoleAppointedFormulaData); } }
		/// <summary>
		/// Lists the concept targets, while AppointedConceptData lists the link objects connecting
		/// this catalog to them.
		/// </summary>
		public ICoreObjectWrapperCollection<IConceptData> Concept { get { return (ICoreObjectWrapperCollection<IConceptData>)GetMemberValue(RoleConcept); } }
		/// <summary>
		/// Returns the link object for the concept, creating it through EnsureByRole when needed.
		/// GetRoleConcept only looks the link up.
		/// </summary>
		public IAppointedConceptData EnsureRoleConcept(IConceptData obj) { return (IAppointedConceptData)EnsureByRole(RoleConcept, obj); }
		public IAppointedConceptData GetRoleConcept(IConceptData obj) { return (IAppointedConceptData)GetByRole(RoleConcept, obj); }
		/// <summary>
		/// Deletes the link, not the concept itself. For example, a concept with no link makes
		/// GetByRole return null and the method returns false; an existing link is deleted through
		/// PrivateDelete and the method returns true.
		/// </summary>
		public bool RemoveRoleConcept(IConceptData obj) { var o=(IAppointedConceptData)GetByRole(RoleConcept, obj); if(o==null) return false; o.PrivateDelete(); return true; }
		public ICoreObjectWrapperCollection<IAppointedConceptData> CustomizedAppointedConcept { get { return (ICoreObjectWrapperCollection<IAppointedConceptData>)GetMemberValue(RoleCustomizedAppointedConcept); } }
		/// <summary>
		/// Links of this role are typed as IOverlappedAppointedConceptData. These are the objects
		/// listed by OverlappedAppointedConceptData, and their targets are themselves
		/// appointed-concept links.
		/// </summary>
		public IOverlappedAppointedConceptData EnsureRoleCustomizedAppointedConcept(IAppointedConceptData obj) { return (IOverlappedAppointedConceptData)EnsureByRole(RoleCustomizedAppointedConcept, obj); }
		public IOverlappedAppointedConceptData GetRoleCustomizedAppointedConcept(IAppointedConceptData obj) { return (IOverlappedAppointedConceptData)GetByRole(RoleCustomizedAppointedConcept, obj); }
		/// <summary>
		/// Follows the same pattern as RemoveRoleConcept: false when no link exists, otherwise the
		/// link is deleted and true is returned.
		/// </summary>
		public bool RemoveRoleCustomizedAppointedConcept(IAppointedConceptData obj) { var o=(IOverlappedAppointedConceptData)GetByRole(RoleCustomizedAppointedConcept, obj); if(o==null) return false; o.PrivateDelete(); return true; }
		public ICoreObjectWrapperCollection<IFormulaTargetQualifierData> FormulaTargetQualifier { get { return (ICoreObjectWrapperCollection<IFormulaTargetQualifierData>)GetMemberValue(RoleFormulaTargetQualifier); } }
		/// <summary>
		/// Qualifier targets are joined through IAppointedFormulaData links, which also appear in
		/// the AppointedFormulaData collection.
		/// </summary>
		public IAppointedFormulaData EnsureRoleFormulaTargetQualifier(IFormulaTargetQualifierData obj) { return (IAppointedFormulaData)EnsureByRole(RoleFormulaTargetQualifier, obj); }
		public IAppointedFormulaData GetRoleFormulaTargetQualifier(IFormulaTargetQualifierData obj) { return (IAppointedFormulaData)GetByRole(RoleFormulaTargetQualifier, obj); }
		public bool RemoveRoleFormulaTargetQualifier(IFormulaTargetQualifierData obj) { var o=(IAppointedFormulaData)GetByRole(RoleFormulaTargetQualifier, obj); if(o==null) return false; o.PrivateDelete(); return true; }
		public ICoreObjectWrapperCollection<IOverlappedAppointedConceptData> OverlappedAppointedConceptData { get { return (ICoreObjectWrapperCollection<IOverlappedAppointedConceptData>)GetMemberValue(RoleOverlappedAppointedConceptData); } }
		/// <summary>
		/// Single-valued roles expose a settable property, and the value is stored through
		/// SetMemberValue rather than through an Ensure method.
		/// </summary>
		public IStoredConditionData ScopeStoredCondition { get { return (IStoredConditionData)GetMemberValue(RoleScopeStoredCondition); } set { SetMemberValue(RoleScopeStoredCondition, value); } }
		public ICatalogSecurityStorableData Security { get { return (ICatalogSecurityStorableData)GetMemberValue(RoleSecurity); } set { SetMemberValue(RoleSecurity, value); } }
		public IReferenceData StandardReference { get { return (IReferenceData)GetMemberValue(RoleStandardReference); } set { SetMemberValue(RoleStandardReference, value); } }
		public IInheritableTableSettingsData TableSettings { get { return (IInheritableTableSettingsData)GetMemberValue(RoleTableSettings); } set { SetMemberValue(RoleTableSettings, value); } }
		/// <summary>
		/// User targets are joined through IUserTableSettingsData links, so each user can hold its
		/// own table settings for this catalog.
		/// </summary>
		public ICoreObjectWrapperCollection<IUserData> User { get { return (ICoreObjectWrapperCollection<IUserData>)GetMemberValue(RoleUser); } }
		public IUserTableSettingsData EnsureRoleUser(IUserData obj) { return (IUserTableSettingsData)EnsureByRole(RoleUser, obj); }
		public IUserTableSettingsData GetRoleUser(IUserData obj) { return (IUserTableSettingsData)GetByRole(RoleUser, obj); }
		/// <summary>
		/// Only the per-user settings link is deleted; the user object stays.
		/// </summary>
		public bool RemoveRoleUser(IUserData obj) { var o=(IUserTableSettingsData)GetByRole(RoleUser, obj); if(o==null) return false; o.PrivateDelete(); return true; }
		/// <summary>
		/// Read-only collection of the per-user settings links created by EnsureRoleUser.
		/// </summary>
		public ICoreObjectWrapperCollection<IUserTableSettingsData> UserTableSettingsData { get { return (ICoreObjectWrapperCollection<IUserTableSettingsData>)GetMemberValue(RoleUserTableSettingsData); } }
	}
}
