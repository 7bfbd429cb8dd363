/*
 * Resolves one runtime interface by a fixed GUID and exposes four of its members by fixed
 * position.
 */
using System;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties;
public static class IInnerFileDataProxy
{
    public static IRunTimeInterface RunTimeInterface()
    {
        return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("bf297554-a706-2446-d23f-95a6cf18e597"));
    }

    /// <summary>
    /// Attributes sit at positions 0 to 2 and the role at position 3, so AllMembers must list them
    /// in that order for every cast to succeed.
    /// </summary>
    public static IRunTimeAttribute AttributeBody { get { return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeInterface()).AllMembers[0]; } }
    public static IRunTimeAttribute AttributeHash { get { return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeInterface()).AllMembers[1]; } }
    public static IRunTimeAttribute AttributeSize { get { return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeInterface()).AllMembers[2]; } }
    public static IRunTimeRole RoleFiles { get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[3]; } }
}
