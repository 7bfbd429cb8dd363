/*
 * Resolves one runtime interface by a fixed GUID and exposes two roles, read by position from its
 * member list.
 */
using System;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties;
public static class IFileDataProxy
{
    public static IRunTimeInterface RunTimeInterface()
    {
        return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("01455282-9b18-725b-5686-782b2160bb87"));
    }

    /// <summary>
    /// The cast to IRunTimeClassifier assumes the returned interface also implements it, and
    /// positions 14 and 15 must hold roles.
    /// </summary>
    public static IRunTimeRole RoleFilesOwner { get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[14]; } }
    public static IRunTimeRole RoleInnerFile { get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[15]; } }
}
