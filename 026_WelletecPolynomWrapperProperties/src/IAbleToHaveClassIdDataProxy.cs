/*
 * Looks up one runtime interface by a fixed GUID and exposes its first member as an attribute.
 * Each access repeats the lookup through RunTimeModelManagerFactory.
 */
using System;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties;



  public static  class IAbleToHaveClassIdDataProxy  
  {
    public static IRunTimeInterface RunTimeInterface()
    {
      return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("c3f838d0-8b10-4632-b872-9a39a428d447"));
    }
    
    public static IRunTimeAttribute AttributeClassId
    {
      get => (IRunTimeAttribute)RunTimeInterface().AllMembers[0];
    }

    }
