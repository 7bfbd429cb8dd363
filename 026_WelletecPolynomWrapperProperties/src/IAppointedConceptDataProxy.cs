/*
 * Gives typed access to the members of one runtime interface, found by a fixed GUID, picking each
 * member by its position in AllMembers. Every property calls RunTimeInterface() again, then casts
 * the indexed member to an attribute or a role.
 */
using System;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties;


#nullable enable     
  public static  class IAppointedConceptDataProxy  
  {
    public static IRunTimeInterface RunTimeInterface()
    {
      return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("cbc5d399-f526-e270-6640-07d532d13a41"));
    }
    
    public static IRunTimeAttribute AttributeIsAutoAddToElements
    {
      get => (IRunTimeAttribute)RunTimeInterface().AllMembers[2];
    }

    public static IRunTimeAttribute AttributeIsInheritable
    {
      get => (IRunTimeAttribute)RunTimeInterface().AllMembers[3];
    }

    public static IRunTimeAttribute AttributeIsPredefined
    {
      get => (IRunTimeAttribute)RunTimeInterface().AllMembers[4];
    }

    /// <summary>
    /// The positions do not follow declaration order: roles sit at 0, 1, 5 and 6, and attributes at
    /// 2 to 4. The indices must match the order of AllMembers, and a member of the other kind at an
    /// index makes the cast throw InvalidCastException.
    /// </summary>
    public static IRunTimeRole RoleConceptAppointing
    {
      get => (IRunTimeRole)RunTimeInterface().AllMembers[0];
    }

    public static IRunTimeRole RoleConcept
    {
      get => (IRunTimeRole)RunTimeInterface().AllMembers[1];
    }

    public static IRunTimeRole RoleCustomizedConceptAppointing
    {
      get => (IRunTimeRole)RunTimeInterface().AllMembers[5];
    }

    public static IRunTimeRole RoleOverlappedAppointedConceptData
    {
      get => (IRunTimeRole)RunTimeInterface().AllMembers[6];
    }
  
  }
