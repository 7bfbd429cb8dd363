/*
 * Resolves a runtime interface from a hard-coded GUID and returns member 0 of its AllMembers, cast
 * to IRunTimeAttribute. Every property read performs a fresh lookup.
 */
using System;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties;



  public static  class IAbleToHaveUniqueIdDataProxy  
  {
    public static IRunTimeInterface RunTimeInterface()
    {
      return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("f1449608-d4ca-4167-8f1a-6f220f97ee78"));
    }
    
    public static IRunTimeAttribute AttributeUniqueId
    {
      get => (IRunTimeAttribute)RunTimeInterface().AllMembers[0];
    }

    }
