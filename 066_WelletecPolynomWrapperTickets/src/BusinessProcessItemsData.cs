namespace Welletec.Polynom.Wrapper.Tickets
{
    // Data interfaces of the business process nodes that the generated model lacks; their data classes
    // (EventData, FinishEventData, GatewayData, SequenceFlowData and the definitions in BusinessProcessItemDefinitionData.cs) implement them.

    /// <summary>Data of a business process event (start or finish).</summary>
    public interface IEventData : IBusinessProcessItemData
    {
    }

    /// <summary>Data of the finish event of a business process.</summary>
    public interface IFinishEventData : IEventData
    {
    }

    /// <summary>Data of a gateway of a business process.</summary>
    public interface IGatewayData : IBusinessProcessItemData
    {
    }

    /// <summary>Data of a sequence flow of a business process.</summary>
    public interface ISequenceFlowData : IBusinessProcessItemData
    {
    }

    /// <summary>Data of an event definition (start or finish).</summary>
    public interface IEventDefinitionData : IBusinessProcessItemDefinitionData
    {
    }

    /// <summary>Data of a gateway definition.</summary>
    public interface IGatewayDefinitionData : IBusinessProcessItemDefinitionData
    {
    }

    /// <summary>Data of a user task definition: its name and input command.</summary>
    public interface IUserTaskDefinitionData : IBusinessProcessItemDefinitionWithInputCommandData, IBusinessProcessItemDefinitionData, global::Welletec.Polynom.Wrapper.Common.IAbleToHaveNameData
    {
    }
}
