/*
 * Defines a data object whose members are described by a runtime class model rather than by fields
 * of its own. Each static accessor looks up the runtime class registered for this type through
 * RunTimeModelManagerFactory and picks one member descriptor by its fixed position in AllMembers.
 * The two instance properties pass those descriptors to GetMemberValue and SetMemberValue, so
 * reading or writing a property goes through the base class's member access keyed by the
 * descriptor. The positional indexes must match the member order of the registered runtime class.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Extensions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Properties;
using Welletec.Polynom.Wrapper.Security;
using Welletec.Polynom.Wrapper.Storage;
using System;

namespace Welletec.Polynom.Wrapper.Properties
{
  public class DocumentCatalogData : MultiCatalogData,
    IDocumentCatalogData,
    IOwnerScopeData,
    ICoreObject,
    IAccessControlObject,
    IAccessable,
    IObjectIdentifier,
    IIdentificable,
    IEquatable<IIdentificable>,
    IStateOwnership,
    IPublisher,
    ISubscriptionMember,
    IStructureItemData,
    IMultiCatalogData,
    ICatalogWithSecurityData,
    IStructureItemWithSecurityData,
    IAbleToHaveIdData,
    IStructureItemWithTableSettingsData,
    IFormulaAppointerData,
    IAbleToHaveClassIdData,
    IConceptAppointerData,
    ILocationableObjectData,
    IReferenceEntryData,
    IBaseCatalogData,
    IAbleToHaveNameData
  {
    /// <summary>
    /// A caller that passes only the manager, class and identifier gets a Persistent object in
    /// Normal state; everything is forwarded unchanged to MultiCatalogData.
    /// </summary>
    protected DocumentCatalogData(
      ICoreObjectManager objectManager,
      IRunTimeClass cls,
      CoreObjectIdentifier identifier,
      CoreObjectStorageType storageType = CoreObjectStorageType.Persistent,
      ObjectState state = ObjectState.Normal)
      : base(objectManager, cls, identifier, storageType, state) { }

    /// <summary>
    /// The lookup runs again on every call, and every static accessor below calls it, so nothing
    /// here caches the class; the cast requires that the classifier registered for this type is an
    /// IRunTimeClass.
    /// </summary>
    public static IRunTimeClass RunTimeClass()
    {
      return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(DocumentCatalogData));
    }

    public static IRunTimeAttribute AttributeName
    {
      // Position 0 is taken as the name attribute; if the runtime class lists its members in
      // another order, an accessor returns a different member, or throws InvalidCastException
      // where a role and an attribute trade places.
      get { return (IRunTimeAttribute)RunTimeClass().AllMembers[0]; }
    }

    public static IRunTimeAttribute AttributeId
    {
      get { return (IRunTimeAttribute)RunTimeClass().AllMembers[1]; }
    }

    /// <summary>
    /// Attributes sit at positions 0, 1, 11 and 12, and roles fill the rest up to 22, so each cast
    /// depends on that exact layout.
    /// </summary>
    public static IRunTimeRole RoleRootNodes
    {
      get { return (IRunTimeRole)RunTimeClass().AllMembers[2]; }
    }

    public static IRunTimeRole RoleAllCatalogNodes
    {
      get { return (IRunTimeRole)RunTimeClass().AllMembers[3]; }
    }

    public static IRunTimeRole RoleSerialNumbers
    {
      get { return (IRunTimeRole)RunTimeClass().AllMembers[4]; }
    }

    public static IRunTimeRole RoleSecurity
    {
      get { return (IRunTimeRole)RunTimeClass().AllMembers[5]; }
    }

    public static IRunTimeRole RoleTableSettings
    {
      get { return (IRunTimeRole)RunTimeClass().AllMembers[6]; }
    }

    public static IRunTimeRole RoleUser
    {
      get { return (IRunTimeRole)RunTimeClass().AllMembers[7]; }
    }

    public static IRunTimeRole RoleUserTableSettingsData
    {
      get { return (IRunTimeRole)RunTimeClass().AllMembers[8]; }
    }

    public static IRunTimeRole RoleFormulaTargetQualifier
    {
      get { return (IRunTimeRole)RunTimeClass().AllMembers[9]; }
    }

    public static IRunTimeRole RoleAppointedFormulaData
    {
      get { return (IRunTimeRole)RunTimeClass().AllMembers[10]; }
    }

    public static IRunTimeAttribute AttributeClassId
    {
      get { return (IRunTimeAttribute)RunTimeClass().AllMembers[11]; }
    }

    public static IRunTimeAttribute AttributeReverseHierarchy
    {
      get { return (IRunTimeAttribute)RunTimeClass().AllMembers[12]; }
    }

    public static IRunTimeRole RoleConcept
    {
      get { return (IRunTimeRole)RunTimeClass().AllMembers[13]; }
    }

    public static IRunTimeRole RoleAppointedConceptData
    {
      get { return (IRunTimeRole)RunTimeClass().AllMembers[14]; }
    }

    public static IRunTimeRole RoleCustomizedAppointedConcept
    {
      get { return (IRunTimeRole)RunTimeClass().AllMembers[15]; }
    }

    public static IRunTimeRole RoleOverlappedAppointedConceptData
    {
      get { return (IRunTimeRole)RunTimeClass().AllMembers[16]; }
    }

    public static IRunTimeRole RoleEntryReference
    {
      get { return (IRunTimeRole)RunTimeClass().AllMembers[17]; }
    }

    public static IRunTimeRole RoleReferenceEntryItemData
    {
      get { return (IRunTimeRole)RunTimeClass().AllMembers[18]; }
    }

    public static IRunTimeRole RoleScopeStoredCondition
    {
      // Position 19 is the descriptor that ScopeStoredCondition reads and writes.
      get { return (IRunTimeRole)RunTimeClass().AllMembers[19]; }
    }

    public static IRunTimeRole RoleUsersSource
    {
      get { return (IRunTimeRole)RunTimeClass().AllMembers[20]; }
    }

    public static IRunTimeRole RoleUsersInfoStorage
    {
      get { return (IRunTimeRole)RunTimeClass().AllMembers[21]; }
    }

    public static IRunTimeRole RoleStandardReference
    {
      get { return (IRunTimeRole)RunTimeClass().AllMembers[22]; }
    }
    /// <summary>
    /// The getter casts whatever the member holds to IStoredConditionData, so a value of another
    /// type throws InvalidCastException; the setter passes the value through without checks.
    /// </summary>
    public IStoredConditionData ScopeStoredCondition
    {
      get { return (IStoredConditionData)GetMemberValue(RoleScopeStoredCondition); }
      set { SetMemberValue(RoleScopeStoredCondition, value); }
    }

    /// <summary>
    /// Works like ScopeStoredCondition, but uses the descriptor at position 22 and casts the stored
    /// value to IReferenceData.
    /// </summary>
    public IReferenceData StandardReference
    {
      get { return (IReferenceData)GetMemberValue(RoleStandardReference); }
      set { SetMemberValue(RoleStandardReference, value); }
    }
  }
}
