/*
 * Data contract for an approval stage: a named container owner tied to a ticket context.
 */
using Welletec.Polynom.Wrapper.Common;

namespace Welletec.Polynom.Wrapper.Tickets
{
  public interface IApprovementStageData : IAccountableSecurityElementsContainerOwnerData, IAbleToHaveNameData
  {
    ITicketContextData TicketContext { get; set; }
  }
}
