/*
 * Resolves the message-owner interface by a fixed identifier and exposes its messages role at
 * position 0; the lookup runs again on each access.
 */
using Welletec.Polynom.Engine.Core.Exceptions;
namespace Welletec.Polynom.Wrapper.Tickets;

public static class ITicketMessagesOwnerDataProxy
{
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface RunTimeInterface()
    {
        return Welletec.Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("68f7103a-588d-4842-baa1-645666af7ef3"));
    }

    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleMessages
    {
        get
        {
            // The cast throws InvalidCastException if position 0 is not a role.
            return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[0];
        }
    }
}
