/*
 * Resolves one runtime interface by a fixed GUID on every property read and hands back members 0
 * to 2 of AllMembers, cast to roles or an attribute.
 */
using System;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties;


#nullable enable     
  public static  class IOverlappedAppointedConceptDataProxy  
  {
    public static IRunTimeInterface RunTimeInterface()
    {
      return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("36308bd4-5b31-cf36-7dd8-0e43859e46c7"));
    }
    
    /// <summary>
    /// The attribute sits after both roles, at index 2, even though it is declared first.
    /// </summary>
    public static IRunTimeAttribute AttributeIsDisabled
    {
      get => (IRunTimeAttribute)RunTimeInterface().AllMembers[2];
    }

    public static IRunTimeRole RoleCustomizedAppointedConcept
    {
      get => (IRunTimeRole)RunTimeInterface().AllMembers[0];
    }

    public static IRunTimeRole RoleCustomizedConceptAppointing
    {
      get => (IRunTimeRole)RunTimeInterface().AllMembers[1];
    }
  
  }
