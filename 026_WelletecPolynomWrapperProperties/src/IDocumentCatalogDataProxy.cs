/*
 * Looks up one runtime interface by a fixed GUID and exposes a single role, taken from that
 * interface's member list by position.
 */
using System;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties;
public static class IDocumentCatalogDataProxy
{
    public static IRunTimeInterface RunTimeInterface()
    {
        return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("0789a911-78fa-4682-9d5c-98326603ab41"));
    }

    /// <summary>
    /// The interface is looked up again on every read, and the member at position 22 must be a role
    /// for the cast to succeed.
    /// </summary>
    public static IRunTimeRole RoleStandardReference { get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[22]; } }
}
