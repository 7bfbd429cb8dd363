/*
 * Resolves one runtime interface by a fixed GUID and exposes one attribute and two roles, each
 * read by fixed position from its member list.
 */
using System;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties;
public static class IDocumentDataProxy
{
    public static IRunTimeInterface RunTimeInterface()
    {
        return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("80d5576b-950a-636f-c2d8-f8cfcba0d47b"));
    }

    /// <summary>
    /// Positions 29 to 31 must match the AllMembers order, since a member of another kind fails the
    /// explicit cast.
    /// </summary>
    public static IRunTimeAttribute AttributeDateOfCreation { get { return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeInterface()).AllMembers[29]; } }
    public static IRunTimeRole RoleDocumentOwner { get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[30]; } }
    public static IRunTimeRole RoleOwnedDocumentData { get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[31]; } }
}
