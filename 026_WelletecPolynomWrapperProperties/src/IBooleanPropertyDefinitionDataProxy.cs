/*
 * Resolves one runtime interface by its fixed GUID through the model manager factory, with a fresh
 * lookup on each call.
 */
#pragma warning disable

using System;
using System.Runtime.InteropServices;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties;



public static class IBooleanPropertyDefinitionDataProxy
{
    public static IRunTimeInterface RunTimeInterface()
    {
        return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("40839991-96b6-ab64-a384-a042ebf7356c"));
    }
}
