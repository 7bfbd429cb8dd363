/*
 * Describes the input side of a process node. It holds the TicketStatus value tied to that input,
 * the input command's name and icon code, and the headers used for the input event and its
 * notification.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses.BusinessProcessDefinitions
{
    public interface IBusinessProcessItemDefinitionWithInputCommand: IModelObject
    {
        IBusinessProcessItemDefinitionWithInputCommandData Data { get; }

        TicketStatus InputStatusValue { get; }

        string InputCommandName { get; }

        int InputCommandIconCode { get; }

        string InputEventHeaderFoundation { get; }

        string InputNotificationHeader { get; }
    }
}
