/*
 * Resolves the approvement stage interface by a fixed identifier and exposes its ticket-context
 * role without naming the concrete class.
 */
using Welletec.Polynom.Engine.Core.Exceptions;
namespace Welletec.Polynom.Wrapper.Tickets;

public static class IApprovementStageDataProxy
{
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface RunTimeInterface()
    {
        return Welletec.Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("d9ccd669-792e-0aff-30f4-a1ca3dd74aec"));
    }

    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleTicketContext
    {
        get
        {
            // Index 2 matches the class wrapper's ticket-context position.
            return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[2];
        }
    }
}
