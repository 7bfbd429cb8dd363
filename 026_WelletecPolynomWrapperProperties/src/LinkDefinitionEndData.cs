/*
 * Wraps one end of a link definition in the run-time model. Scalar attributes such as Name,
 * Multiplicity and Options are read and written through the base CoreObject, and so are the roles
 * to conditions, scopes, links and subscribers. Each attribute or role is addressed by its
 * position (0 to 17) in one shared AllMembers list, in which attributes and roles are mixed. The
 * persistent-subscriber and scope roles have Ensure, Get and Remove helpers that work on the
 * intermediate subscription or scope-data object for a given partner; Remove deletes that object
 * and reports whether one existed. Multiplicity and Options are kept in the store as boxed int
 * values.
 */
using System;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Metamodel;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Measurements;
using Welletec.Polynom.Wrapper.Properties;

#nullable disable
namespace Welletec.Polynom.Wrapper.Properties
{
  /// <summary>
  /// Implements the link-definition-end, locatable and has-id interfaces. Apart from the two name
  /// constants it has no fields, so all state lives in the base object.
  /// </summary>
  public class LinkDefinitionEndData : 
    CoreObject,
    ILinkDefinitionEndData,
    ILocationableObjectData,
    IAbleToHaveIdData
  {
      // Model member names, for rules set by member name.
      public const string CompatibilityConditionsRTEName = "CompatibilityConditions";
      public const string LinksRTEName = "Links";

        /// <summary>Code, read and written by the member name (the class has no positional Code attribute).</summary>
        public string Code { get => (string)GetMemberValue("Code"); set => SetMemberValue("Code", value); }
    /// <summary>
    /// Protected, so only derived types call it directly. A new instance defaults to Persistent storage
    /// in the Created state.
    /// </summary>
    protected LinkDefinitionEndData(
      ICoreObjectManager objectManager,
      IRunTimeClass cls,
      CoreObjectIdentifier identifier,
      CoreObjectStorageType storageType = CoreObjectStorageType.Persistent,
      ObjectState state = ObjectState.Created)
      : base(objectManager, cls, identifier, storageType, state)
    {
    }

    /// <summary>
    /// Public entry to the base class's PrivateDelete, with no checks of its own.
    /// </summary>
    public void Delete()
    {
      this.PrivateDelete();
    }

    /// <summary>
    /// Resolves the classifier by this CLR type on every call, so each attribute and role getter
    /// below repeats the lookup.
    /// </summary>
    public static IRunTimeClass RunTimeClass() => (IRunTimeClass) RunTimeModelManagerFactory.GetRunTimeClassifier(typeof (LinkDefinitionEndData));

    public static IRunTimeAttribute AttributeId
    {
      get
      {
        // Index 0 is an attribute, while indices 2 and 3 are roles. Both kinds index the same
        // list, so inserting any member into the model shifts both, and a cast to the wrong kind
        // can throw.
        return (IRunTimeAttribute) (object) ((IRunTimeClassifier) LinkDefinitionEndData.RunTimeClass()).AllMembers[0];
      }
    }

    public static IRunTimeAttribute AttributeAbsoluteCode
    {
      get
      {
        return (IRunTimeAttribute) (object) ((IRunTimeClassifier) LinkDefinitionEndData.RunTimeClass()).AllMembers[1];
      }
    }

    /// <summary>
    /// Indices 2 and 3 are adjacent roles. The first lists subscriber partners; the second holds
    /// IPersistentSubscriptionData objects, the same type the Ensure, Get and Remove helpers return
    /// or delete.
    /// </summary>
    public static IRunTimeRole RolePersistentSubscribers
    {
      get
      {
        return (IRunTimeRole) (object) ((IRunTimeClassifier) LinkDefinitionEndData.RunTimeClass()).AllMembers[2];
      }
    }

    public static IRunTimeRole RolePersistentSubscriptionData
    {
      get
      {
        return (IRunTimeRole) (object) ((IRunTimeClassifier) LinkDefinitionEndData.RunTimeClass()).AllMembers[3];
      }
    }

    public static IRunTimeAttribute AttributeDescription
    {
      get
      {
        return (IRunTimeAttribute) (object) ((IRunTimeClassifier) LinkDefinitionEndData.RunTimeClass()).AllMembers[4];
      }
    }

    public static IRunTimeAttribute AttributeName
    {
      get
      {
        return (IRunTimeAttribute) (object) ((IRunTimeClassifier) LinkDefinitionEndData.RunTimeClass()).AllMembers[5];
      }
    }

    public static IRunTimeAttribute AttributeMultiplicity
    {
      get
      {
        return (IRunTimeAttribute) (object) ((IRunTimeClassifier) LinkDefinitionEndData.RunTimeClass()).AllMembers[6];
      }
    }

    public static IRunTimeAttribute AttributeOptions
    {
      get
      {
        return (IRunTimeAttribute) (object) ((IRunTimeClassifier) LinkDefinitionEndData.RunTimeClass()).AllMembers[7];
      }
    }

    public static IRunTimeAttribute AttributeInnerCode
    {
      get
      {
        return (IRunTimeAttribute) (object) ((IRunTimeClassifier) LinkDefinitionEndData.RunTimeClass()).AllMembers[8];
      }
    }

    public static IRunTimeAttribute AttributeRefersAs
    {
      get
      {
        return (IRunTimeAttribute) (object) ((IRunTimeClassifier) LinkDefinitionEndData.RunTimeClass()).AllMembers[9];
      }
    }

    public static IRunTimeRole RoleInPropertySources
    {
      get
      {
        return (IRunTimeRole) (object) ((IRunTimeClassifier) LinkDefinitionEndData.RunTimeClass()).AllMembers[10];
      }
    }

    public static IRunTimeRole RoleCompatibilityConditions
    {
      get
      {
        return (IRunTimeRole) (object) ((IRunTimeClassifier) LinkDefinitionEndData.RunTimeClass()).AllMembers[11];
      }
    }

    public static IRunTimeRole RoleLinkDefinition
    {
      get
      {
        return (IRunTimeRole) (object) ((IRunTimeClassifier) LinkDefinitionEndData.RunTimeClass()).AllMembers[12];
      }
    }

    public static IRunTimeRole RoleScopes
    {
      get
      {
        return (IRunTimeRole) (object) ((IRunTimeClassifier) LinkDefinitionEndData.RunTimeClass()).AllMembers[13];
      }
    }

    /// <summary>
    /// Pairs with RoleScopes at index 13. This role's collection holds ILinkDefinitionEndScopeData,
    /// the type that EnsureRoleScopes and GetRoleScopes return.
    /// </summary>
    public static IRunTimeRole RoleLinkDefinitionEndScopeData
    {
      get
      {
        return (IRunTimeRole) (object) ((IRunTimeClassifier) LinkDefinitionEndData.RunTimeClass()).AllMembers[14];
      }
    }

    public static IRunTimeRole RoleLinks
    {
      get
      {
        return (IRunTimeRole) (object) ((IRunTimeClassifier) LinkDefinitionEndData.RunTimeClass()).AllMembers[15];
      }
    }

    public static IRunTimeRole RoleComplexConditionForScopesRestriction
    {
      get
      {
        return (IRunTimeRole) (object) ((IRunTimeClassifier) LinkDefinitionEndData.RunTimeClass()).AllMembers[16];
      }
    }

    public static IRunTimeRole RoleJoinPointsCount
    {
      get
      {
        return (IRunTimeRole) (object) ((IRunTimeClassifier) LinkDefinitionEndData.RunTimeClass()).AllMembers[17];
      }
    }

    public string InnerCode
    {
      // A stored value that is not a string throws InvalidCastException, while a null passes
      // through as null. The other string attributes behave the same way.
      get => (string) (object) this.GetMemberValue((IRunTimeClassifierMember) LinkDefinitionEndData.AttributeInnerCode);
      set => this.SetMemberValue((IRunTimeClassifierMember) LinkDefinitionEndData.AttributeInnerCode, (object) value);
    }

    public LinkDefinitionEndMultiplicity Multiplicity
    {
      get
      {
        // Unboxing needs a boxed int exactly, so any other stored type throws
        // InvalidCastException. The int is then reinterpreted as uint before the enum cast. For
        // example, a stored 3 gives 3, and a stored -1 gives 4294967295 in the default unchecked
        // context.
        return (LinkDefinitionEndMultiplicity) (uint) (int) (object) this.GetMemberValue((IRunTimeClassifierMember) LinkDefinitionEndData.AttributeMultiplicity);
      }
      set
      {
        // Packs the value in the reverse order: enum, then uint, then int, then boxed. A value of
        // 2147483648 is stored as -2147483648, and the getter turns it back into 2147483648, so
        // the round trip keeps every bit.
        this.SetMemberValue((IRunTimeClassifierMember) LinkDefinitionEndData.AttributeMultiplicity, (object) (int) (uint) value);
      }
    }

    public LinkDefinitionEndOptions Options
    {
      get
      {
        // Uses the same int-in-store packing and unchecked reinterpretation as Multiplicity, read
        // from index 7.
        return (LinkDefinitionEndOptions) (uint) (int) (object) this.GetMemberValue((IRunTimeClassifierMember) LinkDefinitionEndData.AttributeOptions);
      }
      set
      {
        this.SetMemberValue((IRunTimeClassifierMember) LinkDefinitionEndData.AttributeOptions, (object) (int) (uint) value);
      }
    }

    public string RefersAs
    {
      get => (string) (object) this.GetMemberValue((IRunTimeClassifierMember) LinkDefinitionEndData.AttributeRefersAs);
      set => this.SetMemberValue((IRunTimeClassifierMember) LinkDefinitionEndData.AttributeRefersAs, (object) value);
    }

    public string Description
    {
      get => (string) (object) this.GetMemberValue((IRunTimeClassifierMember) LinkDefinitionEndData.AttributeDescription);
      set => this.SetMemberValue((IRunTimeClassifierMember) LinkDefinitionEndData.AttributeDescription, (object) value);
    }

    public string Name
    {
      get => (string) (object) this.GetMemberValue((IRunTimeClassifierMember) LinkDefinitionEndData.AttributeName);
      set => this.SetMemberValue((IRunTimeClassifierMember) LinkDefinitionEndData.AttributeName, (object) value);
    }

    public Guid Id
    {
      // The member must hold a boxed Guid. Unboxing a null stored value to Guid throws
      // NullReferenceException, and a value of another type throws InvalidCastException.
      get => (Guid) (object) this.GetMemberValue((IRunTimeClassifierMember) LinkDefinitionEndData.AttributeId);
      set => this.SetMemberValue((IRunTimeClassifierMember) LinkDefinitionEndData.AttributeId, (object) value);
    }

    public string AbsoluteCode
    {
      get => (string) (object) this.GetMemberValue((IRunTimeClassifierMember) LinkDefinitionEndData.AttributeAbsoluteCode);
      set => this.SetMemberValue((IRunTimeClassifierMember) LinkDefinitionEndData.AttributeAbsoluteCode, (object) value);
    }

    public ICoreObjectWrapperCollection<ICompatibilityConditionData> CompatibilityConditions
    {
      get
      {
        // A read-only collection from role index 11. This class has no setter or Ensure/Remove
        // helper for it.
        return (ICoreObjectWrapperCollection<ICompatibilityConditionData>) (object) this.GetMemberValue((IRunTimeClassifierMember) LinkDefinitionEndData.RoleCompatibilityConditions);
      }
    }

    public IComplexConditionData ComplexConditionForScopesRestriction
    {
      get
      {
        // A single-valued role at index 16 with a setter. The value passed in is stored as given
        // through SetMemberValue.
        return (IComplexConditionData) (object) this.GetMemberValue((IRunTimeClassifierMember) LinkDefinitionEndData.RoleComplexConditionForScopesRestriction);
      }
      set
      {
        this.SetMemberValue((IRunTimeClassifierMember) LinkDefinitionEndData.RoleComplexConditionForScopesRestriction, (object) value);
      }
    }

    public ICoreObjectWrapperCollection<IPropertySourceData> InPropertySources
    {
      get
      {
        return (ICoreObjectWrapperCollection<IPropertySourceData>) (object) this.GetMemberValue((IRunTimeClassifierMember) LinkDefinitionEndData.RoleInPropertySources);
      }
    }

    public IJoinPointsCountData JoinPointsCount
    {
      get
      {
        return (IJoinPointsCountData) (object) this.GetMemberValue((IRunTimeClassifierMember) LinkDefinitionEndData.RoleJoinPointsCount);
      }
      set
      {
        this.SetMemberValue((IRunTimeClassifierMember) LinkDefinitionEndData.RoleJoinPointsCount, (object) value);
      }
    }

    public ILinkDefinitionData LinkDefinition
    {
      get
      {
        // A single-valued role at index 12 that points to the definition owning this end, and it
        // can be reassigned through the setter.
        return (ILinkDefinitionData) (object) this.GetMemberValue((IRunTimeClassifierMember) LinkDefinitionEndData.RoleLinkDefinition);
      }
      set
      {
        this.SetMemberValue((IRunTimeClassifierMember) LinkDefinitionEndData.RoleLinkDefinition, (object) value);
      }
    }

    public ICoreObjectWrapperCollection<ILinkDefinitionEndScopeData> LinkDefinitionEndScopeData
    {
      get
      {
        return (ICoreObjectWrapperCollection<ILinkDefinitionEndScopeData>) (object) this.GetMemberValue((IRunTimeClassifierMember) LinkDefinitionEndData.RoleLinkDefinitionEndScopeData);
      }
    }

    public ICoreObjectWrapperCollection<ILinkData> Links
    {
      get
      {
        // Typed as ILinkData, the interface LinkData implements. This class gives no setter or
        // Ensure/Remove helper for role index 15.
        return (ICoreObjectWrapperCollection<ILinkData>) (object) this.GetMemberValue((IRunTimeClassifierMember) LinkDefinitionEndData.RoleLinks);
      }
    }

    public ICoreObjectWrapperCollection<IPersistentSubscriberData> PersistentSubscribers
    {
      get
      {
        return (ICoreObjectWrapperCollection<IPersistentSubscriberData>) (object) this.GetMemberValue((IRunTimeClassifierMember) LinkDefinitionEndData.RolePersistentSubscribers);
      }
    }

    public IPersistentSubscriptionData EnsureRolePersistentSubscribers(IPersistentSubscriberData obj)
    {
      // Resolves the subscription object for obj through EnsureByRole rather than GetByRole. A
      // result of another type throws InvalidCastException at the cast.
      return (IPersistentSubscriptionData) (object) this.EnsureByRole(LinkDefinitionEndData.RolePersistentSubscribers, (ICoreObject) obj);
    }

    public IPersistentSubscriptionData GetRolePersistentSubscribers(IPersistentSubscriberData obj)
    {
      return (IPersistentSubscriptionData) (object) this.GetByRole(LinkDefinitionEndData.RolePersistentSubscribers, (ICoreObject) obj);
    }

    public bool RemoveRolePersistentSubscribers(IPersistentSubscriberData obj)
    {
      // A null result means obj has no subscription under this role, so the method returns false
      // and deletes nothing. Otherwise the subscription object is deleted, not the subscriber obj.
      IPersistentSubscriptionData subscriptionData = (IPersistentSubscriptionData) (object) this.GetByRole(LinkDefinitionEndData.RolePersistentSubscribers, (ICoreObject) obj);
      if (subscriptionData == null)
        return false;
      ((ICoreObject) subscriptionData).PrivateDelete();
      return true;
    }

    public ICoreObjectWrapperCollection<IPersistentSubscriptionData> PersistentSubscriptionData
    {
      get
      {
        return (ICoreObjectWrapperCollection<IPersistentSubscriptionData>) (object) this.GetMemberValue((IRunTimeClassifierMember) LinkDefinitionEndData.RolePersistentSubscriptionData);
      }
    }

    public ICoreObjectWrapperCollection<IScopeData> Scopes
    {
      get
      {
        return (ICoreObjectWrapperCollection<IScopeData>) (object) this.GetMemberValue((IRunTimeClassifierMember) LinkDefinitionEndData.RoleScopes);
      }
    }

    public ILinkDefinitionEndScopeData EnsureRoleScopes(IScopeData obj)
    {
      // Returns the scope-data object for obj under role index 13, found through EnsureByRole.
      return (ILinkDefinitionEndScopeData) (object) this.EnsureByRole(LinkDefinitionEndData.RoleScopes, (ICoreObject) obj);
    }

    public ILinkDefinitionEndScopeData GetRoleScopes(IScopeData obj)
    {
      return (ILinkDefinitionEndScopeData) (object) this.GetByRole(LinkDefinitionEndData.RoleScopes, (ICoreObject) obj);
    }

    public bool RemoveRoleScopes(IScopeData obj)
    {
      // Follows the same rule as RemoveRolePersistentSubscribers: false when no scope-data object
      // exists for obj. Otherwise only that scope-data object is deleted, and the scope itself is
      // left in place.
      ILinkDefinitionEndScopeData scopeData = (ILinkDefinitionEndScopeData) (object) this.GetByRole(LinkDefinitionEndData.RoleScopes, (ICoreObject) obj);
      if (scopeData == null)
        return false;
      ((ICoreObject) scopeData).PrivateDelete();
      return true;
    }
  }
}
