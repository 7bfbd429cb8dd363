/*
 * Resolves the ticket context interface by a fixed identifier and exposes descriptors for one
 * attribute and one role; each accessor runs the lookup again.
 */
using Welletec.Polynom.Engine.Core.Exceptions;
namespace Welletec.Polynom.Wrapper.Tickets;

public static class ITicketContextDataProxy
{
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface RunTimeInterface()
    {
        return Welletec.Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("86960915-bd7c-4bed-965c-d333e4c75362"));
    }

    /// <summary>
    /// Атрибут AttributeCanEditBusinessProcess: Разрешить редактировать бизнес-процесс.
    /// </summary>
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeCanEditBusinessProcess
    {
        get
        {
            // Cast to the attribute descriptor type, so a non-attribute at position 1 throws
            // InvalidCastException.
            return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeInterface().AllMembers[1];
        }
    }

    /// <summary>
    /// Position 2; ApprovementStageData types its own ticket-context property against the ticket
    /// context interface that this role belongs to.
    /// </summary>
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleApprovementStages
    {
        get
        {
            return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[2];
        }
    }
}
