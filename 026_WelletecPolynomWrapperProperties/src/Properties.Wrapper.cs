// automaticaly generated wrappers
namespace Welletec.Polynom.Wrapper.Properties
{
  using System;
  using Welletec.Polynom.Engine.Runtimemodel;
  using Welletec.Polynom.Engine.Runtimemodel.Classes;
  using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
  using Welletec.Polynom.Engine.DataLayer;
  using Welletec.Polynom.Wrapper.Common;

  /// <summary>
  /// Gives typed access to runtime-model interface metadata, where each static class pairs one
  /// fixed Guid with the members of the interface that Guid identifies. A class's RunTimeInterface
  /// method asks RunTimeModelManagerFactory for the interface by that Guid. Every property in the
  /// class calls it again, casts the result to IRunTimeClassifier, picks an entry of AllMembers by
  /// a fixed position, and casts that entry to IRunTimeAttribute or IRunTimeRole. Nothing is
  /// cached, so each property read repeats the lookup. The properties share no state and can be
  /// read in any order, but they rely on the model keeping its member order stable.
  /// </summary>
  public static class IPropValueDataProxy
  {
    /// <summary>
    /// Resolves the interface by a constant Guid on each call. Every property below goes through
    /// this method, so the Guid must match the model entry whose AllMembers order the indices
    /// assume.
    /// </summary>
    public static IRunTimeInterface RunTimeInterface()
    {
      return RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("50E90887-0852-893C-D3FC-EB71A17713F8"));
    }

    #region Class AttributeHash

    public static IRunTimeAttribute AttributeHash
    {
      get
      {
        // Position 0 of AllMembers must be an attribute. If the model reorders or inserts a
        // member, this cast either fails with InvalidCastException or returns a different
        // attribute.
        return (IRunTimeAttribute)((IRunTimeClassifier)((IPropValueDataProxy.RunTimeInterface()))).AllMembers[0];
      }
    }

    #endregion

    #region Class RolePropDef

    public static IRunTimeRole RolePropDef
    {
      get
      {
        // Indices 1 to 3 in this class are read as roles, and the IRunTimeRole cast holds only
        // while those slots carry roles in the model.
        return (IRunTimeRole)((IRunTimeClassifier)((IPropValueDataProxy.RunTimeInterface()))).AllMembers[1];
      }
    }

    #endregion

    #region Class RoleDirectPropValues

    public static IRunTimeRole RoleDirectPropValues
    {
      get
      {
        return (IRunTimeRole)((IRunTimeClassifier)((IPropValueDataProxy.RunTimeInterface()))).AllMembers[2];
      }
    }

    #endregion

    #region Class RoleContractPropValues

    public static IRunTimeRole RoleContractPropValues
    {
      get
      {
        return (IRunTimeRole)((IRunTimeClassifier)((IPropValueDataProxy.RunTimeInterface()))).AllMembers[3];
      }
    }

    #endregion
  }

  public static class IUniqueContractPropertyValueDataProxy
  {
    /// <summary>
    /// Same lookup pattern with a different Guid. The five properties of this class use positions 0
    /// through 4 of that interface's AllMembers.
    /// </summary>
    public static IRunTimeInterface RunTimeInterface()
    {
      return RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("01199A5D-C238-8A5D-65CE-9BC66BE82CB0"));
    }

    #region Class AttributeHash

    public static IRunTimeAttribute AttributeHash
    {
      get
      {
        return (IRunTimeAttribute)((IRunTimeClassifier)((IUniqueContractPropertyValueDataProxy.RunTimeInterface()))).AllMembers[0];
      }
    }

    #endregion

    #region Class AttributeSignature

    /// <summary>
    /// Index 1 is also an attribute here, so the first two slots are attributes and the last three
    /// are roles.
    /// </summary>
    public static IRunTimeAttribute AttributeSignature
    {
      get
      {
        return (IRunTimeAttribute)((IRunTimeClassifier)((IUniqueContractPropertyValueDataProxy.RunTimeInterface()))).AllMembers[1];
      }
    }

    #endregion

    #region Class RoleContractPropValues

    public static IRunTimeRole RoleContractPropValues
    {
      get
      {
        return (IRunTimeRole)((IRunTimeClassifier)((IUniqueContractPropertyValueDataProxy.RunTimeInterface()))).AllMembers[2];
      }
    }

    #endregion

    #region Class RoleCustomizedPropertySource

    public static IRunTimeRole RoleCustomizedPropertySource
    {
      get
      {
        return (IRunTimeRole)((IRunTimeClassifier)((IUniqueContractPropertyValueDataProxy.RunTimeInterface()))).AllMembers[3];
      }
    }

    #endregion

    #region Class RoleTablePropertyValue

    public static IRunTimeRole RoleTablePropertyValue
    {
      get
      {
        // Position 4 is the highest index used in this file, so this interface's AllMembers needs
        // at least five entries for the getter to succeed.
        return (IRunTimeRole)((IRunTimeClassifier)((IUniqueContractPropertyValueDataProxy.RunTimeInterface()))).AllMembers[4];
      }
    }

    #endregion
  }

  public static class IContractPropValueDataProxy
  {
    public static IRunTimeInterface RunTimeInterface()
    {
      return RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("33DAA6DA-D110-F62E-1198-D70BC926DEFA"));
    }

    #region Class RoleUniqueValue

    /// <summary>
    /// Declaration order in this class differs from member order: this role reads slot 2 while the
    /// next one reads slot 0, so only the index decides which member is returned.
    /// </summary>
    public static IRunTimeRole RoleUniqueValue
    {
      get
      {
        return (IRunTimeRole)((IRunTimeClassifier)((IContractPropValueDataProxy.RunTimeInterface()))).AllMembers[2];
      }
    }

    #endregion

    #region Class RolePropValueOwner

    /// <summary>
    /// Slot 0 of this interface is a role, unlike the first two classes, where slot 0 is an
    /// attribute.
    /// </summary>
    public static IRunTimeRole RolePropValueOwner
    {
      get
      {
        return (IRunTimeRole)((IRunTimeClassifier)((IContractPropValueDataProxy.RunTimeInterface()))).AllMembers[0];
      }
    }

    #endregion

    #region Class RoleContractPropertySource

    public static IRunTimeRole RoleContractPropertySource
    {
      get
      {
        return (IRunTimeRole)((IRunTimeClassifier)((IContractPropValueDataProxy.RunTimeInterface()))).AllMembers[1];
      }
    }

    #endregion

    #region Class RolePropValue

    public static IRunTimeRole RolePropValue
    {
      get
      {
        return (IRunTimeRole)((IRunTimeClassifier)((IContractPropValueDataProxy.RunTimeInterface()))).AllMembers[3];
      }
    }

    #endregion
  }

  public static class IDirectPropValueDataProxy
  {
    public static IRunTimeInterface RunTimeInterface()
    {
      return RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("9BB1FFFF-2C25-8587-95FC-B74D40E0EC8C"));
    }

    #region Class RolePropValue

    /// <summary>
    /// As in the class above, declaration order and index order differ. Slot 2 is declared first
    /// here, but the four getters still cover slots 0 to 3 once each.
    /// </summary>
    public static IRunTimeRole RolePropValue
    {
      get
      {
        return (IRunTimeRole)((IRunTimeClassifier)((IDirectPropValueDataProxy.RunTimeInterface()))).AllMembers[2];
      }
    }

    #endregion

    #region Class RoleDirectOwner

    public static IRunTimeRole RoleDirectOwner
    {
      get
      {
        return (IRunTimeRole)((IRunTimeClassifier)((IDirectPropValueDataProxy.RunTimeInterface()))).AllMembers[0];
      }
    }

    #endregion

    #region Class RolePropDef

    public static IRunTimeRole RolePropDef
    {
      get
      {
        return (IRunTimeRole)((IRunTimeClassifier)((IDirectPropValueDataProxy.RunTimeInterface()))).AllMembers[1];
      }
    }

    #endregion

    #region Class RoleMeasureUnit

    public static IRunTimeRole RoleMeasureUnit
    {
      get
      {
        return (IRunTimeRole)((IRunTimeClassifier)((IDirectPropValueDataProxy.RunTimeInterface()))).AllMembers[3];
      }
    }

    #endregion
  }

  public static class IPropertyImplementationDataProxy
  {
    public static IRunTimeInterface RunTimeInterface()
    {
      // Every member exposed through this Guid is read as a role; this class makes no attribute
      // casts.
      return RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("F1248B0F-2D32-F5DD-A021-6BF99EBD8CCB"));
    }

    #region Class RolePropValueOwnerImpl

    public static IRunTimeRole RolePropValueOwnerImpl
    {
      get
      {
        return (IRunTimeRole)((IRunTimeClassifier)((IPropertyImplementationDataProxy.RunTimeInterface()))).AllMembers[0];
      }
    }

    #endregion

    #region Class RolePropertyQualifier

    public static IRunTimeRole RolePropertyQualifier
    {
      get
      {
        return (IRunTimeRole)((IRunTimeClassifier)((IPropertyImplementationDataProxy.RunTimeInterface()))).AllMembers[1];
      }
    }

    #endregion

    #region Class RoleClonedImpls

    public static IRunTimeRole RoleClonedImpls
    {
      get
      {
        return (IRunTimeRole)((IRunTimeClassifier)((IPropertyImplementationDataProxy.RunTimeInterface()))).AllMembers[2];
      }
    }

    #endregion

    #region Class RoleOriginImpl

    public static IRunTimeRole RoleOriginImpl
    {
      get
      {
        return (IRunTimeRole)((IRunTimeClassifier)((IPropertyImplementationDataProxy.RunTimeInterface()))).AllMembers[3];
      }
    }

    #endregion

    #region Class RoleLinkMember

    public static IRunTimeRole RoleLinkMember
    {
      get
      {
        // Reads slot 4, so this interface needs at least five members, all of which the five
        // getters treat as roles.
        return (IRunTimeRole)((IRunTimeClassifier)((IPropertyImplementationDataProxy.RunTimeInterface()))).AllMembers[4];
      }
    }

    #endregion
  }

  public static class IConceptClonedImplDataProxy
  {
    public static IRunTimeInterface RunTimeInterface()
    {
      // The three roles here use slots 0 to 2 in declaration order.
      return RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("069024D2-BA63-D643-0F3F-15685EE6B31D"));
    }

    #region Class RoleOriginImpl

    public static IRunTimeRole RoleOriginImpl
    {
      get
      {
        return (IRunTimeRole)((IRunTimeClassifier)((IConceptClonedImplDataProxy.RunTimeInterface()))).AllMembers[0];
      }
    }

    #endregion

    #region Class RoleClonedImpl

    public static IRunTimeRole RoleClonedImpl
    {
      get
      {
        return (IRunTimeRole)((IRunTimeClassifier)((IConceptClonedImplDataProxy.RunTimeInterface()))).AllMembers[1];
      }
    }

    #endregion

    #region Class RoleOriginConcept

    public static IRunTimeRole RoleOriginConcept
    {
      get
      {
        // Slot 2 is the last one read for this interface. Adding a member before it in the model
        // would shift this getter onto a different member.
        return (IRunTimeRole)((IRunTimeClassifier)((IConceptClonedImplDataProxy.RunTimeInterface()))).AllMembers[2];
      }
    }

    #endregion
  }
}
