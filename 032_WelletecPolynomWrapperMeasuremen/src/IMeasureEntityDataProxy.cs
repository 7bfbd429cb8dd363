/*
 * Resolves a runtime interface by a fixed Guid and exposes three of its members, slots 4 to 6, as
 * roles.
 */
namespace Welletec.Polynom.Wrapper.Measurements;

using System;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

public static class IMeasureEntityDataProxy
{
    /// <summary>
    /// Each getter calls this anew, so the Guid is parsed and the factory queried on every property
    /// access.
    /// </summary>
    public static IRunTimeInterface RunTimeInterface() { return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("ec6dd450-f4c6-1fa7-ae2c-03a1b2c88b45")); }
    public static IRunTimeRole RoleAllUnits { get { return (IRunTimeRole)(((IRunTimeClassifier)RunTimeInterface()).AllMembers[4]); } }
    public static IRunTimeRole RoleBasicUnit { get { return (IRunTimeRole)(((IRunTimeClassifier)RunTimeInterface()).AllMembers[5]); } }
    /// <summary>
    /// The cast throws InvalidCastException if the member at that slot is not a role.
    /// </summary>
    public static IRunTimeRole RoleMeasurablePropertyDefinition { get { return (IRunTimeRole)(((IRunTimeClassifier)RunTimeInterface()).AllMembers[6]); } }
}
