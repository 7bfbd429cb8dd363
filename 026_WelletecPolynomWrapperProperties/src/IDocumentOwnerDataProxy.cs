/*
 * Resolves one runtime interface by a fixed GUID and exposes two roles at positions 1 and 2 of its
 * AllMembers list.
 */
using System;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties;
public static class IDocumentOwnerDataProxy
{
    public static IRunTimeInterface RunTimeInterface()
    {
        return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("506e8f86-45b1-4e2b-8042-0100639ccde6"));
    }

    /// <summary>
    /// Each read repeats the GUID parse and the factory lookup, so nothing is cached here.
    /// </summary>
    public static IRunTimeRole RoleDocument { get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[1]; } }
    public static IRunTimeRole RoleOwnedDocumentData { get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[2]; } }
}
