/*
 * Represents an approval stage that owns an accountable container and can be deleted. It has a
 * name that can be set, and it exposes its stored stage, a read-only flag and SignAllDerived.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.TicketContexts.StructureItemBasedBusinessProcess
{
    public interface IApprovementStage: IAccountableSecurityElementsContainerOwner, IDeleteable
    {
        string Name { get; set; }

        IApprovementStageStored StoredStage { get; }

        bool IsReadOnly { get; }

        void SignAllDerived();
    }
}
