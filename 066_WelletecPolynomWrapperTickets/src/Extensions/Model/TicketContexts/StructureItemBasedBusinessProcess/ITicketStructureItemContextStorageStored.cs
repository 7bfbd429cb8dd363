/*
 * Stored form of a structure-item ticket context: a deletable, identifiable concept appointer that
 * owns a stored accountable container and still needs its creation completed. It is tied to one
 * structure item and holds stored approval stages, which are created by name. It also carries a
 * settable flag for editing the business process.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.TicketContexts.StructureItemBasedBusinessProcess
{
    public interface ITicketStructureItemContextStorageStored: IAccountableSecurityElementsContainerOwnerStored, IDeleteable, IConceptAppointer, 
        IAbleToHaveId,
        IInNeedToCompleteCreate
    {
        new ITicketStructureItemContextStorageData Data { get; }

        /// <summary>
        /// Элемент структуры, на основе которого происходит создание контекста
        /// </summary>
        IStructureItem StructureItem { get; }

        /// <summary>
        /// Согласование
        /// </summary>
        IModelCollection<IApprovementStageStored> ApprovementStages { get; }

        IApprovementStageStored CreateApprovementStage(string name);

        bool CanEditBusinessProcess { get; set; }
    }
}
