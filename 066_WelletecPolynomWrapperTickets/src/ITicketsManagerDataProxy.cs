/*
 * Resolves the tickets manager interface by a fixed identifier and exposes the all-tickets role at
 * position 1; each read repeats the lookup.
 */
using Welletec.Polynom.Engine.Core.Exceptions;
namespace Welletec.Polynom.Wrapper.Tickets;

public static class ITicketsManagerDataProxy
{
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface RunTimeInterface()
    {
        return Welletec.Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("ec2adfff-cfdf-0a5c-d767-555267dbe807"));
    }

    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleAllTickets
    {
        get
        {
            // Position 1, not 0; it must stay in step with the model's member order.
            return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[1];
        }
    }
}
