/*
 * Stored form of an approval stage: a deletable model object with a changeable name that owns a
 * stored accountable container. Data is redeclared to return stage data.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.TicketContexts.StructureItemBasedBusinessProcess
{
    public interface IApprovementStageStored: IAbleToHaveChangeableName, IModelObject, IAccountableSecurityElementsContainerOwnerStored, IDeleteable
    {
        new IApprovementStageData Data { get; }
    }
}
