/*
 * Represents a user task as a named process node that also carries an input command. Data is
 * declared with new so that it returns the user-task data type.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses.BusinessProcessDefinitions
{
    public interface IUserTaskDefinition : IBusinessProcessItemDefinition, IModelObject, IAbleToHaveName, IBusinessProcessItemDefinitionWithInputCommand
    {
        new IUserTaskDefinitionData Data { get; }
    }
}
