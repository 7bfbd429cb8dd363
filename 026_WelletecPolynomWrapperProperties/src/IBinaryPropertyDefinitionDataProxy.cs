/*
 * Resolves a single runtime interface by its fixed GUID through the model manager factory and
 * exposes no attributes of it.
 */
#pragma warning disable

using System;
using System.Runtime.InteropServices;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties;



/// <summary>
/// Only the interface lookup is offered.
/// </summary>
public static class IBinaryPropertyDefinitionDataProxy
{
    public static IRunTimeInterface RunTimeInterface()
    {
        return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("4f9c7926-031f-e5d5-4305-e1f38b4cb6c1"));
    }
}
