/*
 * Resolves one runtime interface by a fixed GUID and exposes the two roles at its first two member
 * positions.
 */
using System;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties;
public static class IOwnedDocumentDataProxy
{
    public static IRunTimeInterface RunTimeInterface()
    {
        // The GUID string is parsed again on every call, and each property below calls this method
        // on every read.
        return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("2ef8a367-00bf-4160-a313-1622dd335181"));
    }

    public static IRunTimeRole RoleDocumentOwner { get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[0]; } }
    public static IRunTimeRole RoleDocument { get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[1]; } }
}
