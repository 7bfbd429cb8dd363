/*
 * Exposes the three role descriptors of the security-elements container interface, looked up by a
 * fixed identifier instead of by a class type, so callers can address these roles without naming a
 * concrete class.
 */
using Welletec.Polynom.Engine.Core.Exceptions;
namespace Welletec.Polynom.Wrapper.Tickets;

public static class IAccountableSecurityElementsContainerDataProxy
{
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface RunTimeInterface()
    {
        return Welletec.Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("9b898911-60e0-85de-7610-349f57106c27"));
    }

    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleContainerOwner
    {
        get
        {
            // Uses the same positions 0, 1 and 2 as the class wrapper for the same three roles;
            // every access repeats the factory lookup.
            return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[0];
        }
    }

    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleSecurityElements
    {
        get
        {
            return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[1];
        }
    }

    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleSecurityElementsToContainerData
    {
        get
        {
            return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[2];
        }
    }
}
