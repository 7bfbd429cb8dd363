/*
 * Looks up one runtime interface by a fixed GUID and exposes its first member as a runtime
 * attribute, resolving both again on every access.
 */
#pragma warning disable

using System;
using System.Runtime.InteropServices;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties;



public static class IApplicableApiObjectDataProxy
{
    public static IRunTimeInterface RunTimeInterface()
    {
        // The GUID is parsed and looked up on each call, and nothing is cached here.
        return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("c46429dd-fd4d-4717-a6c7-44cbbe4b89b3"));
    }
    public static IRunTimeAttribute AttributeApplicability
    {
        get
        {
            return (IRunTimeAttribute)RunTimeInterface().AllMembers[0];
        }
    }
}
