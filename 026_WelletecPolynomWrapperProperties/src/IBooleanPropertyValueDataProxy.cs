/*
 * Resolves a runtime interface by a fixed GUID and exposes the member at index 4 of AllMembers as
 * the value attribute.
 */
#pragma warning disable

using System;
using System.Runtime.InteropServices;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties;



public static class IBooleanPropertyValueDataProxy
{
    public static IRunTimeInterface RunTimeInterface()
    {
        return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("2b53accc-83b9-f2c3-ff8e-fed310c48b1b"));
    }
    public static IRunTimeAttribute AttributeValue
    {
        get
        {
            // The cast assumes member 4 is an attribute; if it is not, the getter throws.
            return (IRunTimeAttribute)RunTimeInterface().AllMembers[4];
        }
    }
}
