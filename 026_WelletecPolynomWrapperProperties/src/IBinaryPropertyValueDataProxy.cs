/*
 * Resolves a runtime interface by a fixed GUID and exposes three of its members, at positions 4, 5
 * and 6 of AllMembers, as runtime attributes for the value, its size and its signature.
 */
#pragma warning disable

using System;
using System.Runtime.InteropServices;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties;



public static class IBinaryPropertyValueDataProxy
{
    public static IRunTimeInterface RunTimeInterface()
    {
        return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("49ab8d81-4255-2e31-eb55-1ff323bb1ef0"));
    }
    public static IRunTimeAttribute AttributeValue
    {
        get
        {
            // Each getter looks the interface up again and casts by position, so the index must
            // match the member order in AllMembers; a member there that is not an attribute makes
            // the cast throw.
            return (IRunTimeAttribute)RunTimeInterface().AllMembers[4];
        }
    }
    /// <summary>
    /// Size of property value in bytes
    /// </summary>
    public static IRunTimeAttribute AttributeSize
    {
        get
        {
            return (IRunTimeAttribute)RunTimeInterface().AllMembers[5];
        }
    }
    /// <summary>
    /// Property value hash code
    /// </summary>
    public static IRunTimeAttribute AttributeSignature
    {
        get
        {
            return (IRunTimeAttribute)RunTimeInterface().AllMembers[6];
        }
    }
}
