/*
 * Describes one lane of a process definition: its data, lane type, owning process, nature string,
 * permissions and the process nodes placed in it. A node reaches its lane through
 * IBusinessProcessItemDefinition.Lane.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses.BusinessProcessDefinitions
{
    public interface ILaneDefinition: IModelObject
    {
        ILaneDefinitionData Data { get; }

        LaneDefinitionType LaneDefinitionType { get; }

        IBusinessProcessDefinition BusinessProcess { get; }

        string Nature { get; }

        IModelCollection<IBusinessProcessItemDefinition> BusinessProcessItems { get; }

        LanePermissions Permissions { get; }
    }
}
