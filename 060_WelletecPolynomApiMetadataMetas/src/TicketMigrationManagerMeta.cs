/*
 * Registers metadata for the ticket migration manager object type. The constructor passes the
 * ObjectType to ApiObjectMeta and registers no interfaces. It then adds one role attribute, one
 * collection and a series of operations, storing each returned entry in a get-only property whose
 * name, taken by nameof, is also the registered member name.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

/// <summary>
/// Метаданные типа "Менеджер по миграции замечаний".
/// </summary>
public class TicketMigrationManagerMeta : ApiObjectMeta
{
    /// <summary>
    /// Only the object type is taken, so unlike TicketMeta nothing else is passed in or registered
    /// as an interface.
    /// </summary>
    public TicketMigrationManagerMeta(
        ObjectType objectType) : base(objectType)
    {
        // DefaultBusinessProcessDefinition is the one attribute here and is tagged as a Role
        // rather than a plain Attribute.
        DefaultBusinessProcessDefinition = this.RegisterAttributeMeta(nameof(DefaultBusinessProcessDefinition), MemberTypes.Role);
        AllStoredTicketStructureItemContexts = this.RegisterCollectionMeta(nameof(AllStoredTicketStructureItemContexts));
        // Every operation here uses the RegisterOperationMeta overload without OperationOptions;
        // none passes OperationOptions.None as the table operations in TicketsManagerMeta do.
        CreateBusinessProcessByBusinessProcessDefinition = this.RegisterOperationMeta(nameof(CreateBusinessProcessByBusinessProcessDefinition));
        CreateLaneByLaneDefinitionAndBusinessProcess = this.RegisterOperationMeta(nameof(CreateLaneByLaneDefinitionAndBusinessProcess));
        CreateFinishEventByFinishEventDefinitionAndLane = this.RegisterOperationMeta(nameof(CreateFinishEventByFinishEventDefinitionAndLane));
        CreateGatewayByGatewayDefinitionAndLane = this.RegisterOperationMeta(nameof(CreateGatewayByGatewayDefinitionAndLane));
        CreateSequenceFlowBySequenceFlowDefinitionAndLane = this.RegisterOperationMeta(nameof(CreateSequenceFlowBySequenceFlowDefinitionAndLane));
        CreateUserTaskByUserTaskDefinitionAndLane = this.RegisterOperationMeta(nameof(CreateUserTaskByUserTaskDefinitionAndLane));
        // The statement wraps over two lines only because of the name's length. The registered
        // name is the whole identifier, parameter list included, exactly as nameof returns it.
        CreateTicketByBusinessProcessAndStructureItemLocationAndDateOfCreationAndCreatorAndIdAndStatusAndDateOfStartAndDateOfCompletion = 
            this.RegisterOperationMeta(nameof(CreateTicketByBusinessProcessAndStructureItemLocationAndDateOfCreationAndCreatorAndIdAndStatusAndDateOfStartAndDateOfCompletion));
        GetBusinessProcessByTicket = this.RegisterOperationMeta(nameof(GetBusinessProcessByTicket));
        CreateStartEventByStartEventDefinitionAndLane = this.RegisterOperationMeta(nameof(CreateStartEventByStartEventDefinitionAndLane));
        CreateBusinessProcessDisplayItemStoredByUserTaskAndDateOfCompletion = 
            this.RegisterOperationMeta(nameof(CreateBusinessProcessDisplayItemStoredByUserTaskAndDateOfCompletion));
    }

    public AttributeMeta DefaultBusinessProcessDefinition { get; }

    public CollectionMeta AllStoredTicketStructureItemContexts { get; }

    public OperationMeta CreateBusinessProcessByBusinessProcessDefinition { get; }

    public OperationMeta CreateLaneByLaneDefinitionAndBusinessProcess { get; }

    public OperationMeta CreateFinishEventByFinishEventDefinitionAndLane { get; }

    public OperationMeta CreateGatewayByGatewayDefinitionAndLane { get; }

    public OperationMeta CreateSequenceFlowBySequenceFlowDefinitionAndLane { get; }

    public OperationMeta CreateUserTaskByUserTaskDefinitionAndLane { get; }

    public OperationMeta CreateTicketByBusinessProcessAndStructureItemLocationAndDateOfCreationAndCreatorAndIdAndStatusAndDateOfStartAndDateOfCompletion { get; }

    public OperationMeta GetBusinessProcessByTicket { get; }

    public OperationMeta CreateStartEventByStartEventDefinitionAndLane { get; }

    public OperationMeta CreateBusinessProcessDisplayItemStoredByUserTaskAndDateOfCompletion { get; }
}
