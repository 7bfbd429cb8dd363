/*
 * Maps positions in one runtime interface's AllMembers, looked up by a fixed GUID, to one
 * attribute and four roles. Each getter repeats the lookup and casts the indexed member.
 */
using System;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties;


#nullable enable     
  public static  class IConceptAppointerDataProxy  
  {
    public static IRunTimeInterface RunTimeInterface()
    {
      return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("5e819a1b-134d-4cbe-8c5b-240a32d2a04f"));
    }
    
    /// <summary>
    /// Indexing starts at 1, so member 0 of this interface has no accessor here. The cast throws
    /// InvalidCastException if this slot holds a role instead of an attribute.
    /// </summary>
    public static IRunTimeAttribute AttributeReverseHierarchy
    {
      get => (IRunTimeAttribute)RunTimeInterface().AllMembers[1];
    }

    public static IRunTimeRole RoleConcept
    {
      get => (IRunTimeRole)RunTimeInterface().AllMembers[2];
    }

    public static IRunTimeRole RoleAppointedConceptData
    {
      get => (IRunTimeRole)RunTimeInterface().AllMembers[3];
    }

    public static IRunTimeRole RoleCustomizedAppointedConcept
    {
      get => (IRunTimeRole)RunTimeInterface().AllMembers[4];
    }

    public static IRunTimeRole RoleOverlappedAppointedConceptData
    {
      get => (IRunTimeRole)RunTimeInterface().AllMembers[5];
    }
  
  }
