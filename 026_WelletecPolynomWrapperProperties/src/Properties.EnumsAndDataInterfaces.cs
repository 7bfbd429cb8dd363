/*
 * Declares the enumerations and data interfaces of a property model. These cover option sets,
 * applicability and direction values, and get/set contracts for catalogs, concepts, formulas,
 * conditions and property values. Every interface here inherits the same engine base set: core
 * object, access control, identification, equality against IIdentificable, state ownership and
 * publish/subscribe membership. Any of them can therefore be handed to code written against those
 * bases. Single related objects are exposed as get/set properties, many-valued relations as
 * get-only ICoreObjectWrapperCollection properties. Several relations pair a collection of far-end
 * objects, a collection of separate link objects and EnsureRole/GetRole/RemoveRole methods, and
 * the link interfaces expose both ends as references.
 */
namespace Welletec.Polynom.Wrapper.Properties
{
  
  /// <summary>
  /// Three exclusive levels rather than a flag set, ordered by value from Forbidden 0 through
  /// PartiallyAllowed 1 to Allowed 2. Because any enum defaults to zero, an unassigned
  /// ApplicabilityKind field reads as Forbidden.
  /// </summary>
  public enum ApplicabilityKind : uint
  {
    
    /// <summary>
    /// Zero is both default(ApplicabilityKind) and what a cast of 0u gives, so code that never sets
    /// Applicability sees this member.
    /// </summary>
    Forbidden = 0,
    
    PartiallyAllowed = 1,
    
    Allowed = 2,
  }
  
  /// <summary>
  /// Flag set: the members are distinct bits 1, 2 and 4 and may be combined, so AutoAddToElements |
  /// Inheritable | Predefined is 7. Enum.HasFlag(None) is true for every value, so test for None by
  /// equality with 0.
  /// </summary>
  [System.FlagsAttribute()]
  public enum AppointedConceptOptions : uint
  {
    
    None = 0,
    
    AutoAddToElements = 1,
    
    Inheritable = 2,
    
    Predefined = 4,
  }
  
  /// <summary>
  /// Not marked with FlagsAttribute, so ToString renders 0, 1 and 2 by their names and any other
  /// number as plain digits. Its default is None (0).
  /// </summary>
  public enum CompatibilityDirection : uint
  {
    
    None = 0,
    
    Forward = 1,
    
    Backward = 2,
  }
  
  /// <summary>
  /// Flag set with one defined bit. OwnPropertyValues (1) is tested as (options &amp;
  /// OwnPropertyValues) != 0, and an options value of 0 equals None.
  /// </summary>
  [System.FlagsAttribute()]
  public enum ConceptImplementationOptions : uint
  {
    
    None = 0,
    
    OwnPropertyValues = 1,
  }
  
  /// <summary>
  /// Hidden here is bit 1, while ContractPropertySourceOptions.Hidden is bit 8, so the two types
  /// must not be converted into each other by casting the number.
  /// </summary>
  [System.FlagsAttribute()]
  public enum ConceptOptions : uint
  {
    
    None = 0,
    
    Hidden = 1,
  }
  
  /// <summary>
  /// Fourteen single-bit options from 1 to 8192 (bits 0 to 13) plus None, so any combination fits
  /// in the low 14 bits and the largest is 16383. Example: Mandatory | Unique | ReadOnly is 1 + 2 +
  /// 1024 = 1027, and (1027 &amp; Unique) != 0 is true while (1027 &amp; Hidden) is 0.
  /// </summary>
  [System.FlagsAttribute()]
  public enum ContractPropertySourceOptions : uint
  {
    
    None = 0,
    
    Mandatory = 1,
    
    /// <summary>
    /// Unique (2) and UniqueInTable (2048) are separate bits, so testing one says nothing about the
    /// other. A value with only UniqueInTable set gives (value &amp; Unique) == 0.
    /// </summary>
    Unique = 2,
    
    FullTextSearch = 4,
    
    Hidden = 8,
    
    Special = 16,
    
    AutoDisplayName = 32,
    
    DefaultIfEmpty = 64,
    
    Dynamic = 128,
    
    SetBeforeApplying = 256,
    
    DisplayedForSelection = 512,
    
    ReadOnly = 1024,
    
    UniqueInTable = 2048,
    
    UsedInModelFamiliesDefault = 4096,
    
    /// <summary>
    /// Public is the highest bit, 8192 or 1 &lt;&lt; 13. A further member needs 16384 to stay a
    /// single bit that overlaps none of the others.
    /// </summary>
    Public = 8192,
  }
  
  /// <summary>
  /// Favorites relation between this object and IFavoritesStructureItemData items, kept through
  /// separate IFavoritesStructureItemFavorite link objects.
  /// </summary>
  public interface IAbleToBeFavoriteData : Welletec.Polynom.Engine.Core.Interfaces.ICoreObject, Welletec.Polynom.Engine.Core.Interfaces.IAccessControlObject, Welletec.Polynom.Engine.Common.Interfaces.IAccessable, Welletec.Polynom.Engine.Common.Interfaces.IObjectIdentifier, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, System.IEquatable<Welletec.Polynom.Engine.Common.Interfaces.IIdentificable>, Welletec.Polynom.Engine.Common.Interfaces.IStateOwnership, Welletec.Polynom.Common.Subscriptions.IPublisher, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember
  {
    
    /// <summary>
    /// Get-only, so callers use the collection this returns rather than replacing it through the
    /// interface; the same holds for every collection property in this namespace.
    /// </summary>
    Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IFavoritesStructureItemData> FavoritesStructureItem
    {
      get;
    }

    /// <summary>
    /// Takes the far-end item, not the link, and returns an object of the link type held in
    /// FavoritesStructureItemFavorite. GetRole has the same shape, and RemoveRole reports its
    /// outcome as a bool.
    /// </summary>
    Welletec.Polynom.Wrapper.Properties.IFavoritesStructureItemFavorite EnsureRoleFavoritesStructureItem(Welletec.Polynom.Wrapper.Properties.IFavoritesStructureItemData obj);

    Welletec.Polynom.Wrapper.Properties.IFavoritesStructureItemFavorite GetRoleFavoritesStructureItem(Welletec.Polynom.Wrapper.Properties.IFavoritesStructureItemData obj);

    bool RemoveRoleFavoritesStructureItem(Welletec.Polynom.Wrapper.Properties.IFavoritesStructureItemData obj);
    
    /// <summary>
    /// Holds link objects of the type the role methods return, whereas FavoritesStructureItem holds
    /// the far-end items those methods take.
    /// </summary>
    Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IFavoritesStructureItemFavorite> FavoritesStructureItemFavorite
    {
      get;
    }
  }
  
  /// <summary>
  /// ClassId is a plain settable string, and the type states no format or null rule. ICatalogData
  /// inherits this interface, so every catalog carries a ClassId.
  /// </summary>
  public interface IAbleToHaveClassIdData : Welletec.Polynom.Engine.Core.Interfaces.ICoreObject, Welletec.Polynom.Engine.Core.Interfaces.IAccessControlObject, Welletec.Polynom.Engine.Common.Interfaces.IAccessable, Welletec.Polynom.Engine.Common.Interfaces.IObjectIdentifier, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, System.IEquatable<Welletec.Polynom.Engine.Common.Interfaces.IIdentificable>, Welletec.Polynom.Engine.Common.Interfaces.IStateOwnership, Welletec.Polynom.Common.Subscriptions.IPublisher, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember
  {
    
    string ClassId
    {
      get;
      set;
    }
  }
  
  /// <summary>
  /// Same shape as IAbleToHaveClassIdData but with UniqueId. The two are separate interfaces, so an
  /// object may implement either one or both.
  /// </summary>
  public interface IAbleToHaveUniqueIdData : Welletec.Polynom.Engine.Core.Interfaces.ICoreObject, Welletec.Polynom.Engine.Core.Interfaces.IAccessControlObject, Welletec.Polynom.Engine.Common.Interfaces.IAccessable, Welletec.Polynom.Engine.Common.Interfaces.IObjectIdentifier, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, System.IEquatable<Welletec.Polynom.Engine.Common.Interfaces.IIdentificable>, Welletec.Polynom.Engine.Common.Interfaces.IStateOwnership, Welletec.Polynom.Common.Subscriptions.IPublisher, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember
  {
    
    string UniqueId
    {
      get;
      set;
    }
  }
  
  /// <summary>
  /// Holds two single references, AdditionalUserOptions and RestrictedListRoles, each settable on
  /// its own. There is no collection here, so one object of this type ties one options object to
  /// one role object.
  /// </summary>
  public interface IAdditionalUserOptionsRestrictedListRolesData : Welletec.Polynom.Engine.Core.Interfaces.ICoreObject, Welletec.Polynom.Engine.Core.Interfaces.IAccessControlObject, Welletec.Polynom.Engine.Common.Interfaces.IAccessable, Welletec.Polynom.Engine.Common.Interfaces.IObjectIdentifier, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, System.IEquatable<Welletec.Polynom.Engine.Common.Interfaces.IIdentificable>, Welletec.Polynom.Engine.Common.Interfaces.IStateOwnership, Welletec.Polynom.Common.Subscriptions.IPublisher, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember
  {
    
    Welletec.Polynom.Wrapper.Properties.IRestrictedListUserOptionsData AdditionalUserOptions
    {
      get;
      set;
    }
    
    Welletec.Polynom.Wrapper.Properties.IRestrictedListRoleData RestrictedListRoles
    {
      get;
      set;
    }
  }
  
  /// <summary>
  /// Applicability is a uint-backed ApplicabilityKind, so a cast such as (ApplicabilityKind)5
  /// compiles and stores a value with no named member. A switch over it therefore needs a default
  /// branch.
  /// </summary>
  public interface IApplicableApiObjectData : Welletec.Polynom.Engine.Core.Interfaces.ICoreObject, Welletec.Polynom.Engine.Core.Interfaces.IAccessControlObject, Welletec.Polynom.Engine.Common.Interfaces.IAccessable, Welletec.Polynom.Engine.Common.Interfaces.IObjectIdentifier, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, System.IEquatable<Welletec.Polynom.Engine.Common.Interfaces.IIdentificable>, Welletec.Polynom.Engine.Common.Interfaces.IStateOwnership, Welletec.Polynom.Common.Subscriptions.IPublisher, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember
  {
    
    Welletec.Polynom.Wrapper.Properties.ApplicabilityKind Applicability
    {
      get;
      set;
    }
  }
  
  public partial interface IAppointedConceptData : Welletec.Polynom.Engine.Core.Interfaces.ICoreObject, Welletec.Polynom.Engine.Core.Interfaces.IAccessControlObject, Welletec.Polynom.Engine.Common.Interfaces.IAccessable, Welletec.Polynom.Engine.Common.Interfaces.IObjectIdentifier, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, System.IEquatable<Welletec.Polynom.Engine.Common.Interfaces.IIdentificable>, Welletec.Polynom.Engine.Common.Interfaces.IStateOwnership, Welletec.Polynom.Common.Subscriptions.IPublisher, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember
  {
    
    /// <summary>
    /// These three booleans share their names with the bits 1, 2 and 4 of AppointedConceptOptions.
    /// This interface exposes them as separate properties and declares no conversion to or from
    /// that enum.
    /// </summary>
    bool IsAutoAddToElements
    {
      get;
      set;
    }
    
    bool IsInheritable
    {
      get;
      set;
    }
    
    bool IsPredefined
    {
      get;
      set;
    }
    
    /// <summary>
    /// Concept and ConceptAppointing hold the two ends of this link: the IConceptData appointed and
    /// the IConceptAppointerData appointing it. IConceptAppointerData.EnsureRoleConcept and
    /// GetRoleConcept return this type.
    /// </summary>
    Welletec.Polynom.Wrapper.Properties.IConceptData Concept
    {
      get;
      set;
    }
    
    Welletec.Polynom.Wrapper.Properties.IConceptAppointerData ConceptAppointing
    {
      get;
      set;
    }

    /// <summary>
    /// Second relation, seen from the appointed-concept side. CustomizedConceptAppointing lists
    /// appointers, and OverlappedAppointedConceptData lists the IOverlappedAppointedConceptData
    /// links. IConceptAppointerData declares the mirror pair with the same link type, so that link
    /// type connects both sides.
    /// </summary>
    Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IConceptAppointerData> CustomizedConceptAppointing
    {
      get;
    }

    Welletec.Polynom.Wrapper.Properties.IOverlappedAppointedConceptData EnsureRoleCustomizedConceptAppointing(Welletec.Polynom.Wrapper.Properties.IConceptAppointerData obj);

    Welletec.Polynom.Wrapper.Properties.IOverlappedAppointedConceptData GetRoleCustomizedConceptAppointing(Welletec.Polynom.Wrapper.Properties.IConceptAppointerData obj);

    bool RemoveRoleCustomizedConceptAppointing(Welletec.Polynom.Wrapper.Properties.IConceptAppointerData obj);
    
    Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IOverlappedAppointedConceptData> OverlappedAppointedConceptData
    {
      get;
    }
  }
  
  /// <summary>
  /// Three settable references held on one object: Formula, FormulaAppointer and
  /// FormulaTargetQualifier. ICatalogData inherits IFormulaAppointerData, so a catalog can be
  /// assigned to the FormulaAppointer slot.
  /// </summary>
  public interface IAppointedFormulaData : Welletec.Polynom.Engine.Core.Interfaces.ICoreObject, Welletec.Polynom.Engine.Core.Interfaces.IAccessControlObject, Welletec.Polynom.Engine.Common.Interfaces.IAccessable, Welletec.Polynom.Engine.Common.Interfaces.IObjectIdentifier, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, System.IEquatable<Welletec.Polynom.Engine.Common.Interfaces.IIdentificable>, Welletec.Polynom.Engine.Common.Interfaces.IStateOwnership, Welletec.Polynom.Common.Subscriptions.IPublisher, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember
  {
    
    Welletec.Polynom.Wrapper.Properties.IFormulaData Formula
    {
      get;
      set;
    }
    
    Welletec.Polynom.Wrapper.Properties.IFormulaAppointerData FormulaAppointer
    {
      get;
      set;
    }
    
    Welletec.Polynom.Wrapper.Properties.IFormulaTargetQualifierData FormulaTargetQualifier
    {
      get;
      set;
    }
  }
  
  /// <summary>
  /// Extends IPropValueData like the boolean and color value interfaces, so each value kind can be
  /// handled through that common base and differs in the type of its Value.
  /// </summary>
  public interface IBinaryPropertyValueData : Welletec.Polynom.Wrapper.Properties.IPropValueData, Welletec.Polynom.Engine.Core.Interfaces.ICoreObject, Welletec.Polynom.Engine.Core.Interfaces.IAccessControlObject, Welletec.Polynom.Engine.Common.Interfaces.IAccessable, Welletec.Polynom.Engine.Common.Interfaces.IObjectIdentifier, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, System.IEquatable<Welletec.Polynom.Engine.Common.Interfaces.IIdentificable>, Welletec.Polynom.Engine.Common.Interfaces.IStateOwnership, Welletec.Polynom.Common.Subscriptions.IPublisher, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember
  {
    
    System.Guid Signature
    {
      get;
      set;
    }
    
    /// <summary>
    /// Size is a separate settable int. Nothing in this interface ties it to Value.Length, so the
    /// two are assigned independently.
    /// </summary>
    int Size
    {
      get;
      set;
    }
    
    /// <summary>
    /// A byte[] is a reference type, so Value may be null, and the type sets no bound on its
    /// length.
    /// </summary>
    byte[] Value
    {
      get;
      set;
    }
  }
  
  public partial interface IBooleanPropertyValueData : Welletec.Polynom.Wrapper.Properties.IPropValueData, Welletec.Polynom.Engine.Core.Interfaces.ICoreObject, Welletec.Polynom.Engine.Core.Interfaces.IAccessControlObject, Welletec.Polynom.Engine.Common.Interfaces.IAccessable, Welletec.Polynom.Engine.Common.Interfaces.IObjectIdentifier, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, System.IEquatable<Welletec.Polynom.Engine.Common.Interfaces.IIdentificable>, Welletec.Polynom.Engine.Common.Interfaces.IStateOwnership, Welletec.Polynom.Common.Subscriptions.IPublisher, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember
  {
    
    /// <summary>
    /// A bool has no null state, so false is both the default and a storable value; this property
    /// cannot tell "unset" from "false".
    /// </summary>
    bool Value
    {
      get;
      set;
    }
  }
  
  /// <summary>
  /// Inherits many roles, among them IScopeData, IStructureItemData, IConceptAppointerData,
  /// IFormulaAppointerData, ICatalogWithSecurityData and IAbleToHaveClassIdData. A catalog can
  /// therefore be passed wherever any of those is expected; only StandardReference is declared
  /// here.
  /// </summary>
  public interface ICatalogData : Welletec.Polynom.Wrapper.Properties.IScopeData, Welletec.Polynom.Engine.Core.Interfaces.ICoreObject, Welletec.Polynom.Engine.Core.Interfaces.IAccessControlObject, Welletec.Polynom.Engine.Common.Interfaces.IAccessable, Welletec.Polynom.Engine.Common.Interfaces.IObjectIdentifier, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, System.IEquatable<Welletec.Polynom.Engine.Common.Interfaces.IIdentificable>, Welletec.Polynom.Engine.Common.Interfaces.IStateOwnership, Welletec.Polynom.Common.Subscriptions.IPublisher, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember, Welletec.Polynom.Wrapper.Properties.IOwnerScopeData, Welletec.Polynom.Wrapper.Properties.IReferenceEntryData, Welletec.Polynom.Wrapper.Common.ILocationableObjectData, Welletec.Polynom.Wrapper.Common.IAbleToHaveIdData, Welletec.Polynom.Wrapper.Properties.IConceptAppointerData, Welletec.Polynom.Wrapper.Properties.ICatalogWithSecurityData, Welletec.Polynom.Wrapper.Properties.IStructureItemWithSecurityData, Welletec.Polynom.Wrapper.Properties.IFormulaAppointerData, Welletec.Polynom.Wrapper.Properties.IStructureItemWithTableSettingsData, Welletec.Polynom.Wrapper.Properties.IAbleToHaveClassIdData, Welletec.Polynom.Wrapper.Common.IAbleToHaveDescriptionData, Welletec.Polynom.Wrapper.Common.IAbleToHaveIconData, Welletec.Polynom.Wrapper.Properties.IStructureItemData, Welletec.Polynom.Wrapper.Properties.IMultiCatalogData, Welletec.Polynom.Wrapper.Common.IBaseCatalogData, Welletec.Polynom.Wrapper.Common.IAbleToHaveNameData
  {
    
    // StandardReference is typed IReferenceData, while the catalog itself is an
    // IReferenceEntryData; the two roles are kept as different interfaces.
    Welletec.Polynom.Wrapper.Properties.IReferenceData StandardReference
    {
      get;
      set;
    }
  }
  
  /// <summary>
  /// Forms a pair with ICatalogWithSecurityData: its Security points here and SecuritableCatalog
  /// points back. Both are settable separately, so the interfaces alone do not keep them in step.
  /// </summary>
  public interface ICatalogSecurityStorableData : Welletec.Polynom.Wrapper.Properties.IStructureSecurityData, Welletec.Polynom.Engine.Core.Interfaces.ICoreObject, Welletec.Polynom.Engine.Core.Interfaces.IAccessControlObject, Welletec.Polynom.Engine.Common.Interfaces.IAccessable, Welletec.Polynom.Engine.Common.Interfaces.IObjectIdentifier, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, System.IEquatable<Welletec.Polynom.Engine.Common.Interfaces.IIdentificable>, Welletec.Polynom.Engine.Common.Interfaces.IStateOwnership, Welletec.Polynom.Common.Subscriptions.IPublisher, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember
  {
    
    Welletec.Polynom.Wrapper.Properties.ICatalogWithSecurityData SecuritableCatalog
    {
      get;
      set;
    }
  }
  
  /// <summary>
  /// ICatalogData inherits this interface, so every catalog exposes a Security property of type
  /// ICatalogSecurityStorableData.
  /// </summary>
  public interface ICatalogWithSecurityData : Welletec.Polynom.Wrapper.Properties.IStructureItemWithSecurityData, Welletec.Polynom.Wrapper.Common.IAbleToHaveIdData, Welletec.Polynom.Engine.Core.Interfaces.ICoreObject, Welletec.Polynom.Engine.Core.Interfaces.IAccessControlObject, Welletec.Polynom.Engine.Common.Interfaces.IAccessable, Welletec.Polynom.Engine.Common.Interfaces.IObjectIdentifier, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, System.IEquatable<Welletec.Polynom.Engine.Common.Interfaces.IIdentificable>, Welletec.Polynom.Engine.Common.Interfaces.IStateOwnership, Welletec.Polynom.Common.Subscriptions.IPublisher, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember
  {
    
    Welletec.Polynom.Wrapper.Properties.ICatalogSecurityStorableData Security
    {
      get;
      set;
    }
  }
  
  /// <summary>
  /// A definition placed under an IDefinitionGroupData through OwnerNode. Its bases add code,
  /// absolute code, siblings, description and string attributes.
  /// </summary>
  public interface ICatalogedDefinitionData : Welletec.Polynom.Wrapper.Properties.IDefinitionData, Welletec.Polynom.Wrapper.Common.ILocationableObjectData, Welletec.Polynom.Wrapper.Common.IAbleToHaveIdData, Welletec.Polynom.Engine.Core.Interfaces.ICoreObject, Welletec.Polynom.Engine.Core.Interfaces.IAccessControlObject, Welletec.Polynom.Engine.Common.Interfaces.IAccessable, Welletec.Polynom.Engine.Common.Interfaces.IObjectIdentifier, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, System.IEquatable<Welletec.Polynom.Engine.Common.Interfaces.IIdentificable>, Welletec.Polynom.Engine.Common.Interfaces.IStateOwnership, Welletec.Polynom.Common.Subscriptions.IPublisher, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember, Welletec.Polynom.Wrapper.Common.IAbleToHaveCodeData, Welletec.Polynom.Wrapper.Common.IAbleToHaveAbsoluteCodeData, Welletec.Polynom.Wrapper.Common.IHavingSiblingsData, Welletec.Polynom.Wrapper.Common.IPersistentPublisherData, Welletec.Polynom.Wrapper.Common.IAbleToHaveDescriptionData, Welletec.Polynom.Wrapper.Common.IStringAttributeOwnerData
  {
    
    Welletec.Polynom.Wrapper.Properties.IDefinitionGroupData OwnerNode
    {
      get;
      set;
    }
  }
  
  public partial interface IColorPropertyValueData : Welletec.Polynom.Wrapper.Properties.IPropValueData, Welletec.Polynom.Engine.Core.Interfaces.ICoreObject, Welletec.Polynom.Engine.Core.Interfaces.IAccessControlObject, Welletec.Polynom.Engine.Common.Interfaces.IAccessable, Welletec.Polynom.Engine.Common.Interfaces.IObjectIdentifier, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, System.IEquatable<Welletec.Polynom.Engine.Common.Interfaces.IIdentificable>, Welletec.Polynom.Engine.Common.Interfaces.IStateOwnership, Welletec.Polynom.Common.Subscriptions.IPublisher, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember
  {
    
    /// <summary>
    /// The color is stored as one 32-bit signed int, and the interface does not fix how channels
    /// are packed into it.
    /// </summary>
    int Value
    {
      get;
      set;
    }
  }
  
  /// <summary>
  /// Stands between a definition and a compatibility condition through its
  /// ComparingConditionDefinition and CompatibilityCondition references. Both
  /// IComparingConditionDefinitionData and ICompatibilityConditionData list objects of this type in
  /// their ComparingCondition collections.
  /// </summary>
  public interface IComparingConditionData : Welletec.Polynom.Engine.Core.Interfaces.ICoreObject, Welletec.Polynom.Engine.Core.Interfaces.IAccessControlObject, Welletec.Polynom.Engine.Common.Interfaces.IAccessable, Welletec.Polynom.Engine.Common.Interfaces.IObjectIdentifier, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, System.IEquatable<Welletec.Polynom.Engine.Common.Interfaces.IIdentificable>, Welletec.Polynom.Engine.Common.Interfaces.IStateOwnership, Welletec.Polynom.Common.Subscriptions.IPublisher, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember
  {
    
    /// <summary>
    /// IsEnabled lives on this intermediate object, so the same definition can be enabled under one
    /// compatibility condition and disabled under another.
    /// </summary>
    bool IsEnabled
    {
      get;
      set;
    }

    Welletec.Polynom.Wrapper.Properties.IComparingConditionDefinitionData ComparingConditionDefinition
    {
      get;
      set;
    }
    
    Welletec.Polynom.Wrapper.Properties.ICompatibilityConditionData CompatibilityCondition
    {
      get;
      set;
    }
  }
  
  /// <summary>
  /// Describes a comparison between a Source end and a Destination end, both
  /// IComparingConditionDefinitionEndData, within an ILinkDefinitionData. It also has name, code,
  /// absolute code and sibling roles through its bases.
  /// </summary>
  public interface IComparingConditionDefinitionData : Welletec.Polynom.Wrapper.Common.Extensions.IAbleToHaveConflictData, Welletec.Polynom.Wrapper.Common.IAbleToHaveNameData, Welletec.Polynom.Engine.Core.Interfaces.ICoreObject, Welletec.Polynom.Engine.Core.Interfaces.IAccessControlObject, Welletec.Polynom.Engine.Common.Interfaces.IAccessable, Welletec.Polynom.Engine.Common.Interfaces.IObjectIdentifier, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, System.IEquatable<Welletec.Polynom.Engine.Common.Interfaces.IIdentificable>, Welletec.Polynom.Engine.Common.Interfaces.IStateOwnership, Welletec.Polynom.Common.Subscriptions.IPublisher, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember, Welletec.Polynom.Wrapper.Common.IAbleToHaveCodeData, Welletec.Polynom.Wrapper.Common.IAbleToHaveAbsoluteCodeData, Welletec.Polynom.Wrapper.Common.IHavingSiblingsData
  {
    
    bool IsMandatory
    {
      get;
      set;
    }
    
    /// <summary>
    /// Operation and Options are plain ints, not enums, so the type admits any value; none of the
    /// enums above are used for them here.
    /// </summary>
    int Operation
    {
      get;
      set;
    }
    
    int Options
    {
      get;
      set;
    }

    Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IComparingConditionData> ComparingCondition
    {
      get;
    }
    
    /// <summary>
    /// Source and Destination share one type, so swapping them compiles and only the property used
    /// tells the ends apart. The end type carries the matching ComparingConditionDefinitionSource
    /// and ComparingConditionDefinitionDestination back-references.
    /// </summary>
    Welletec.Polynom.Wrapper.Properties.IComparingConditionDefinitionEndData Destination
    {
      get;
      set;
    }
    
    Welletec.Polynom.Wrapper.Properties.ILinkDefinitionData LinkDefinition
    {
      get;
      set;
    }
    
    Welletec.Polynom.Wrapper.Properties.IComparingConditionDefinitionEndData Source
    {
      get;
      set;
    }
  }

  /// <summary>
  /// An end collects property qualifiers through IComparingConditionDefinitionPropertyQualifier
  /// links. PropertyQualifier lists the qualifiers, ComparingConditionDefinitionPropertyQualifier
  /// lists the links, and the role methods go from a qualifier to its link.
  /// </summary>
  public interface IComparingConditionDefinitionEndData : Welletec.Polynom.Engine.Core.Interfaces.ICoreObject, Welletec.Polynom.Engine.Core.Interfaces.IAccessControlObject, Welletec.Polynom.Engine.Common.Interfaces.IAccessable, Welletec.Polynom.Engine.Common.Interfaces.IObjectIdentifier, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, System.IEquatable<Welletec.Polynom.Engine.Common.Interfaces.IIdentificable>, Welletec.Polynom.Engine.Common.Interfaces.IStateOwnership, Welletec.Polynom.Common.Subscriptions.IPublisher, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember
  {
    
    /// <summary>
    /// Two separate settable back-references, one for use as a definition's Destination and one for
    /// use as its Source, so an end can reference a definition on either side or both.
    /// </summary>
    Welletec.Polynom.Wrapper.Properties.IComparingConditionDefinitionData ComparingConditionDefinitionDestination
    {
      get;
      set;
    }
    
    Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IComparingConditionDefinitionPropertyQualifier> ComparingConditionDefinitionPropertyQualifier
    {
      get;
    }
    
    Welletec.Polynom.Wrapper.Properties.IComparingConditionDefinitionData ComparingConditionDefinitionSource
    {
      get;
      set;
    }
    
    Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IPropertyQualifierData> PropertyQualifier
    {
      get;
    }

    Welletec.Polynom.Wrapper.Properties.IComparingConditionDefinitionPropertyQualifier EnsureRolePropertyQualifier(Welletec.Polynom.Wrapper.Properties.IPropertyQualifierData obj);

    Welletec.Polynom.Wrapper.Properties.IComparingConditionDefinitionPropertyQualifier GetRolePropertyQualifier(Welletec.Polynom.Wrapper.Properties.IPropertyQualifierData obj);

    bool RemoveRolePropertyQualifier(Welletec.Polynom.Wrapper.Properties.IPropertyQualifierData obj);
  }
  
  /// <summary>
  /// Link object with the two references ComparingConditionDefinitionEnd and PropertyQualifier. It
  /// is the type returned by the end's EnsureRolePropertyQualifier and GetRolePropertyQualifier.
  /// </summary>
  public interface IComparingConditionDefinitionPropertyQualifier : Welletec.Polynom.Engine.Core.Interfaces.ICoreObject, Welletec.Polynom.Engine.Core.Interfaces.IAccessControlObject, Welletec.Polynom.Engine.Common.Interfaces.IAccessable, Welletec.Polynom.Engine.Common.Interfaces.IObjectIdentifier, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, System.IEquatable<Welletec.Polynom.Engine.Common.Interfaces.IIdentificable>, Welletec.Polynom.Engine.Common.Interfaces.IStateOwnership, Welletec.Polynom.Common.Subscriptions.IPublisher, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember
  {
    
    Welletec.Polynom.Wrapper.Properties.IComparingConditionDefinitionEndData ComparingConditionDefinitionEnd
    {
      get;
      set;
    }
    
    Welletec.Polynom.Wrapper.Properties.IPropertyQualifierData PropertyQualifier
    {
      get;
      set;
    }
  }
  
  /// <summary>
  /// A custom condition tied to an ILinkDefinitionEndData that gathers comparing conditions in
  /// ComparingCondition. Being an ICustomConditionData, it can also be an entry of
  /// IComplexConditionData.Conditions.
  /// </summary>
  public interface ICompatibilityConditionData : Welletec.Polynom.Wrapper.Properties.ICustomConditionData, Welletec.Polynom.Wrapper.Common.IAbleToHaveIdData, Welletec.Polynom.Engine.Core.Interfaces.ICoreObject, Welletec.Polynom.Engine.Core.Interfaces.IAccessControlObject, Welletec.Polynom.Engine.Common.Interfaces.IAccessable, Welletec.Polynom.Engine.Common.Interfaces.IObjectIdentifier, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, System.IEquatable<Welletec.Polynom.Engine.Common.Interfaces.IIdentificable>, Welletec.Polynom.Engine.Common.Interfaces.IStateOwnership, Welletec.Polynom.Common.Subscriptions.IPublisher, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember, Welletec.Polynom.Wrapper.Properties.IOwnerScopeData
  {
    
    Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IComparingConditionData> ComparingCondition
    {
      get;
    }
    
    Welletec.Polynom.Wrapper.Properties.ILinkDefinitionEndData LinkDefinitionEnd
    {
      get;
      set;
    }
  }

  /// <summary>
  /// Extends ICompatibilityConditionData with a PropValueOwner reference, so it is accepted
  /// wherever the plain compatibility condition is expected.
  /// </summary>
  public interface ICompatibilityConditionForPropertyOwnerData : Welletec.Polynom.Wrapper.Properties.ICompatibilityConditionData, Welletec.Polynom.Wrapper.Properties.ICustomConditionData, Welletec.Polynom.Wrapper.Common.IAbleToHaveIdData, Welletec.Polynom.Engine.Core.Interfaces.ICoreObject, Welletec.Polynom.Engine.Core.Interfaces.IAccessControlObject, Welletec.Polynom.Engine.Common.Interfaces.IAccessable, Welletec.Polynom.Engine.Common.Interfaces.IObjectIdentifier, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, System.IEquatable<Welletec.Polynom.Engine.Common.Interfaces.IIdentificable>, Welletec.Polynom.Engine.Common.Interfaces.IStateOwnership, Welletec.Polynom.Common.Subscriptions.IPublisher, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember, Welletec.Polynom.Wrapper.Properties.IOwnerScopeData
  {
    
    Welletec.Polynom.Wrapper.Properties.IPropertyValueOwnerData PropValueOwner
    {
      get;
      set;
    }
  }
  
  /// <summary>
  /// Groups ICustomConditionData entries in Conditions. Since IComplexConditionData is itself an
  /// ICustomConditionData, the type allows nesting one complex condition inside another. A list may
  /// also hold compatibility conditions and complex ones side by side.
  /// </summary>
  public interface IComplexConditionData : Welletec.Polynom.Wrapper.Properties.ICustomConditionData, Welletec.Polynom.Wrapper.Common.IAbleToHaveIdData, Welletec.Polynom.Engine.Core.Interfaces.ICoreObject, Welletec.Polynom.Engine.Core.Interfaces.IAccessControlObject, Welletec.Polynom.Engine.Common.Interfaces.IAccessable, Welletec.Polynom.Engine.Common.Interfaces.IObjectIdentifier, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, System.IEquatable<Welletec.Polynom.Engine.Common.Interfaces.IIdentificable>, Welletec.Polynom.Engine.Common.Interfaces.IStateOwnership, Welletec.Polynom.Common.Subscriptions.IPublisher, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember, Welletec.Polynom.Wrapper.Properties.IOwnerScopeData
  {
    
    /// <summary>
    /// Intersection is one switch for the whole Conditions list; the entries carry no switch of
    /// their own at this level.
    /// </summary>
    bool Intersection
    {
      get;
      set;
    }
    
    Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.ICustomConditionData> Conditions
    {
      get;
    }
    
    Welletec.Polynom.Wrapper.Properties.ILinkDefinitionEndData LinkDefinitionEnd
    {
      get;
      set;
    }
  }
  
  /// <summary>
  /// Reaches concepts through IAppointedConceptData links (Concept, AppointedConceptData and the
  /// Concept role methods). It reaches appointed concepts through IOverlappedAppointedConceptData
  /// links (CustomizedAppointedConcept, OverlappedAppointedConceptData and their role methods).
  /// </summary>
  public interface IConceptAppointerData : Welletec.Polynom.Wrapper.Common.IAbleToHaveIdData, Welletec.Polynom.Engine.Core.Interfaces.ICoreObject, Welletec.Polynom.Engine.Core.Interfaces.IAccessControlObject, Welletec.Polynom.Engine.Common.Interfaces.IAccessable, Welletec.Polynom.Engine.Common.Interfaces.IObjectIdentifier, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, System.IEquatable<Welletec.Polynom.Engine.Common.Interfaces.IIdentificable>, Welletec.Polynom.Engine.Common.Interfaces.IStateOwnership, Welletec.Polynom.Common.Subscriptions.IPublisher, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember
  {
    
    /// <summary>
    /// ReverseHierarchy is held once per appointer, not per appointed concept.
    /// </summary>
    bool ReverseHierarchy
    {
      get;
      set;
    }

    Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IAppointedConceptData> AppointedConceptData
    {
      get;
    }
    
    Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IConceptData> Concept
    {
      get;
    }

    /// <summary>
    /// Takes the IConceptData end and returns an IAppointedConceptData, the link type whose Concept
    /// and ConceptAppointing properties hold the two ends. GetRoleConcept has the same signature,
    /// and RemoveRoleConcept reports a bool.
    /// </summary>
    Welletec.Polynom.Wrapper.Properties.IAppointedConceptData EnsureRoleConcept(Welletec.Polynom.Wrapper.Properties.IConceptData obj);

    Welletec.Polynom.Wrapper.Properties.IAppointedConceptData GetRoleConcept(Welletec.Polynom.Wrapper.Properties.IConceptData obj);

    bool RemoveRoleConcept(Welletec.Polynom.Wrapper.Properties.IConceptData obj);
    
    /// <summary>
    /// Holds IAppointedConceptData items, which are themselves appointer–concept links. This
    /// relation therefore connects an appointer to other such links rather than to concepts
    /// directly.
    /// </summary>
    Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IAppointedConceptData> CustomizedAppointedConcept
    {
      get;
    }

    Welletec.Polynom.Wrapper.Properties.IOverlappedAppointedConceptData EnsureRoleCustomizedAppointedConcept(Welletec.Polynom.Wrapper.Properties.IAppointedConceptData obj);

    Welletec.Polynom.Wrapper.Properties.IOverlappedAppointedConceptData GetRoleCustomizedAppointedConcept(Welletec.Polynom.Wrapper.Properties.IAppointedConceptData obj);

    bool RemoveRoleCustomizedAppointedConcept(Welletec.Polynom.Wrapper.Properties.IAppointedConceptData obj);
    
    Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IOverlappedAppointedConceptData> OverlappedAppointedConceptData
    {
      get;
    }
  }
  
  /// <summary>
  /// ClonedImpl and OriginImpl are both IContractRealizationData, so the type does not stop them
  /// being swapped or set to the same object. OriginConcept is a third, separately settable
  /// reference.
  /// </summary>
  public interface IConceptClonedImplData : Welletec.Polynom.Engine.Core.Interfaces.ICoreObject, Welletec.Polynom.Engine.Core.Interfaces.IAccessControlObject, Welletec.Polynom.Engine.Common.Interfaces.IAccessable, Welletec.Polynom.Engine.Common.Interfaces.IObjectIdentifier, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, System.IEquatable<Welletec.Polynom.Engine.Common.Interfaces.IIdentificable>, Welletec.Polynom.Engine.Common.Interfaces.IStateOwnership, Welletec.Polynom.Common.Subscriptions.IPublisher, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember
  {
    
    Welletec.Polynom.Wrapper.Properties.IContractRealizationData ClonedImpl
    {
      get;
      set;
    }
    
    Welletec.Polynom.Wrapper.Properties.IConceptData OriginConcept
    {
      get;
      set;
    }
    
    Welletec.Polynom.Wrapper.Properties.IContractRealizationData OriginImpl
    {
      get;
      set;
    }
  }
}
