/*
 * Interface-level counterpart of SecurityElementsToContainerData. It resolves the link interface
 * by a fixed identifier and exposes the two roles that join a link object to its container and to
 * its security element.
 */
using Welletec.Polynom.Engine.Core.Exceptions;
namespace Welletec.Polynom.Wrapper.Tickets;

public static class ISecurityElementsToContainerDataProxy
{
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface RunTimeInterface()
    {
        return Welletec.Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("dd75a5bb-d51d-36da-05ea-8ace28452e4d"));
    }

    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleContainers
    {
        get
        {
            // Positions 0 and 1 mirror the class wrapper; the cast throws InvalidCastException if
            // the model puts a non-role there.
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
}
