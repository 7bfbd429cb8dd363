/*
 * Data contract for a running business process: it links a ticket to its definition, holds items,
 * lanes and a users source, and marks the start event and current node.
 */
using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Tickets
{
  public interface IBusinessProcessData : ICoreObject
  {
    IBusinessProcessItemData CurrentNode { get; set; }
    IBusinessProcessDefinitionData Definition { get; set; }
    ICoreObjectWrapperCollection<IBusinessProcessItemData> Items { get; }
    ICoreObjectWrapperCollection<ILaneData> Lanes { get; }
    IStartEventData StartEvent { get; set; }
    ITicketData Ticket { get; set; }
    IBusinessProcessUsersSourceData UsersSource { get; set; }
  }
}
