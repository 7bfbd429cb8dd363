/*
 * Resolves one runtime interface by a fixed GUID and exposes the role stored first in its member
 * list.
 */
using System;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties;
public static class IFilesOwnerDataProxy
{
    public static IRunTimeInterface RunTimeInterface()
    {
        return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("b075f02b-e748-415c-82c7-0db316211c2e"));
    }

    /// <summary>
    /// Index 0 requires AllMembers to hold at least one member, and that member must be a role.
    /// </summary>
    public static IRunTimeRole RoleFiles { get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[0]; } }
}
