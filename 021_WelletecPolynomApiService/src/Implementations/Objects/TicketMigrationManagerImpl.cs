/*
 * Exposes a ticket migration manager to the API, building business process structures and tickets
 * from operation parameters. Each operation reads its arguments by position, validates every Impl
 * parameter, unwraps it to the model object it wraps, calls the matching create or get method on
 * the wrapped ITicketMigrationManager, and returns the result as API object data. As in the other
 * overrides, the base class gets the index first. The manager also offers its stored ticket
 * structure item contexts as a collection and its default business process definition as a
 * readable property that raises change events.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
	/// <summary>TicketMigrationManagerImpl.</summary>
	internal class TicketMigrationManagerImpl : ModelObjectImpl, ITicketMigrationManagerImpl
	{
		/// <summary>
		/// The wrapped manager is passed to the base and kept in TicketMigrationManager, so both
		/// work on the same instance.
		/// </summary>
		internal TicketMigrationManagerImpl(ObjectManager objectManager, ITicketMigrationManager fullMdmTicketMigrationManager) : base(objectManager, 
			Meta.TicketMigrationManager, fullMdmTicketMigrationManager, true)
		{
			this.TicketMigrationManager = fullMdmTicketMigrationManager;
		}

        /// <summary>Обертываемый объект.</summary>
		public ITicketMigrationManager TicketMigrationManager { get; }
		
		#region ModelObjectImpl Members
		public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
		{
			if (base.ExecuteOperation(operationImpl, index))
				return true;
			
			#region ITicketMigrationManagerImpl Members
			// Pattern shared by every operation: fetch the Impl at a position, check it with
			// EnsureValidOrNull under its parameter name, then unwrap with ?. so a null parameter
			// reaches the wrapped call as null.
			if (Meta.TicketMigrationManager.CreateBusinessProcessByBusinessProcessDefinition.Match(index))
			{
				var businessProcessDefinitionImpl = operationImpl.GetParamImpl<BusinessProcessDefinitionImpl>(0);
				businessProcessDefinitionImpl.EnsureValidOrNull("businessProcessDefinitionImpl");
				var businessProcessDefinition = businessProcessDefinitionImpl?.BusinessProcessDefinition;
				return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.TicketMigrationManager.CreateBusinessProcess(businessProcessDefinition)));
			}
			// Parameter order follows the operation name: the lane definition at 0, the business
			// process at 1.
			if (Meta.TicketMigrationManager.CreateLaneByLaneDefinitionAndBusinessProcess.Match(index))
			{
				var laneDefinitionImpl = operationImpl.GetParamImpl<LaneDefinitionImpl>(0);
				laneDefinitionImpl.EnsureValidOrNull("laneDefinitionImpl");
				var laneDefinition = laneDefinitionImpl?.LaneDefinition;
				var businessProcessImpl = operationImpl.GetParamImpl<BusinessProcessImpl>(1);
				businessProcessImpl.EnsureValidOrNull("businessProcessImpl");
				var businessProcess = businessProcessImpl?.BusinessProcess;
				return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.TicketMigrationManager.CreateLane(laneDefinition, businessProcess)));
			}
			// Finish events, gateways, sequence flows, user tasks and start events all take their
			// definition at position 0 and a lane at position 1.
			if (Meta.TicketMigrationManager.CreateFinishEventByFinishEventDefinitionAndLane.Match(index))
			{
				var finishEventDefinitionImpl = operationImpl.GetParamImpl<FinishEventDefinitionImpl>(0);
				finishEventDefinitionImpl.EnsureValidOrNull("finishEventDefinitionImpl");
				var finishEventDefinition = finishEventDefinitionImpl?.FinishEventDefinition;
				var laneImpl = operationImpl.GetParamImpl<LaneImpl>(1);
				laneImpl.EnsureValidOrNull("laneImpl");
				var lane = laneImpl?.Lane;
				return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.TicketMigrationManager.CreateFinishEvent(finishEventDefinition, lane)));
			}
			if (Meta.TicketMigrationManager.CreateGatewayByGatewayDefinitionAndLane.Match(index))
			{
				var gatewayDefinitionImpl = operationImpl.GetParamImpl<GatewayDefinitionImpl>(0);
				gatewayDefinitionImpl.EnsureValidOrNull("gatewayDefinitionImpl");
				var gatewayDefinition = gatewayDefinitionImpl?.GatewayDefinition;
				var laneImpl = operationImpl.GetParamImpl<LaneImpl>(1);
				laneImpl.EnsureValidOrNull("laneImpl");
				var lane = laneImpl?.Lane;
				return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.TicketMigrationManager.CreateGateway(gatewayDefinition, lane)));
			}
			if (Meta.TicketMigrationManager.CreateSequenceFlowBySequenceFlowDefinitionAndLane.Match(index))
			{
				var sequenceFlowDefinitionImpl = operationImpl.GetParamImpl<SequenceFlowDefinitionImpl>(0);
				sequenceFlowDefinitionImpl.EnsureValidOrNull("sequenceFlowDefinitionImpl");
				var sequenceFlowDefinition = sequenceFlowDefinitionImpl?.SequenceFlowDefinition;
				var laneImpl = operationImpl.GetParamImpl<LaneImpl>(1);
				laneImpl.EnsureValidOrNull("laneImpl");
				var lane = laneImpl?.Lane;
				return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.TicketMigrationManager.CreateSequenceFlow(sequenceFlowDefinition, lane)));
			}
			if (Meta.TicketMigrationManager.CreateUserTaskByUserTaskDefinitionAndLane.Match(index))
			{
				var userTaskDefinitionImpl = operationImpl.GetParamImpl<UserTaskDefinitionImpl>(0);
				userTaskDefinitionImpl.EnsureValidOrNull("userTaskDefinitionImpl");
				var userTaskDefinition = userTaskDefinitionImpl?.UserTaskDefinition;
				var laneImpl = operationImpl.GetParamImpl<LaneImpl>(1);
				laneImpl.EnsureValidOrNull("laneImpl");
				var lane = laneImpl?.Lane;
				return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.TicketMigrationManager.CreateUserTask(userTaskDefinition, lane)));
			}
			// Eight positional parameters in a fixed order: process 0, location string 1, creation
			// date 2, creator 3, Guid id 4, status byte 5, start date 6, completion date 7; a
			// shifted index reads the wrong value.
			if (Meta.TicketMigrationManager.CreateTicketByBusinessProcessAndStructureItemLocationAndDateOfCreationAndCreatorAndIdAndStatusAndDateOfStartAndDateOfCompletion.Match(index))
			{
				var businessProcessImpl = operationImpl.GetParamImpl<BusinessProcessImpl>(0);
				businessProcessImpl.EnsureValidOrNull("businessProcessImpl");
				var businessProcess = businessProcessImpl?.BusinessProcess;
				var structureItemLocation = operationImpl.GetParam<string>(1);
				var dateOfCreation = operationImpl.GetParam<System.DateTime>(2);
				var creatorImpl = operationImpl.GetParamImpl<UserImpl>(3);
				creatorImpl.EnsureValidOrNull("creatorImpl");
				var creator = creatorImpl?.User;
				var id = operationImpl.GetParam<System.Guid>(4);
				// Status travels as a byte and is cast to TicketStatus in the call below; an enum
				// cast does not check its value, so a byte with no named member still converts.
				var status = operationImpl.GetParam<byte>(5);
				// Start and completion dates are nullable here, so either may be sent as null,
				// unlike the creation date.
				var dateOfStart = operationImpl.GetParam<System.DateTime?>(6);
				var dateOfCompletion = operationImpl.GetParam<System.DateTime?>(7);
				return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.TicketMigrationManager.CreateTicket(businessProcess, structureItemLocation, dateOfCreation, creator, id, (Welletec.Polynom.Api.TicketStatus)status, dateOfStart, dateOfCompletion)));
			}
			// The only lookup among these operations: it returns the business process for an
			// existing ticket instead of creating one.
			if (Meta.TicketMigrationManager.GetBusinessProcessByTicket.Match(index))
			{
				var ticketImpl = operationImpl.GetParamImpl<TicketImpl>(0);
				ticketImpl.EnsureValidOrNull("ticketImpl");
				var ticket = ticketImpl?.Ticket;
				return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.TicketMigrationManager.GetBusinessProcess(ticket)));
			}
			if (Meta.TicketMigrationManager.CreateStartEventByStartEventDefinitionAndLane.Match(index))
			{
				var startEventDefinitionImpl = operationImpl.GetParamImpl<StartEventDefinitionImpl>(0);
				startEventDefinitionImpl.EnsureValidOrNull("startEventDefinitionImpl");
				var startEventDefinition = startEventDefinitionImpl?.StartEventDefinition;
				var laneImpl = operationImpl.GetParamImpl<LaneImpl>(1);
				laneImpl.EnsureValidOrNull("laneImpl");
				var lane = laneImpl?.Lane;
				return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.TicketMigrationManager.CreateStartEvent(startEventDefinition, lane)));
			}
			// Here the completion date is a non-nullable DateTime, so this operation requires a
			// value where ticket creation accepts null.
			if (Meta.TicketMigrationManager.CreateBusinessProcessDisplayItemStoredByUserTaskAndDateOfCompletion.Match(index))
			{
				var userTaskImpl = operationImpl.GetParamImpl<UserTaskImpl>(0);
				userTaskImpl.EnsureValidOrNull("userTaskImpl");
				var userTask = userTaskImpl?.UserTask;
				var dateOfCompletion = operationImpl.GetParam<System.DateTime>(1);
				return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.TicketMigrationManager.CreateBusinessProcessDisplayItemStored(userTask, dateOfCompletion)));
			}
			#endregion ITicketMigrationManagerImpl Members

			// False tells the caller no operation matched the index.
			return false;
		}

		public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
		{
			if (base.GetMemberCollection(operationImpl, index, collectionId))
                return true;

            #region ITicketMigrationManagerImpl Members
			// Each request wraps the manager's AllStoredTicketStructureItemContexts in a new
			// CollectionImpl under the caller's identifier and reports whether that wrapper is
			// alive.
			if (Meta.TicketMigrationManager.AllStoredTicketStructureItemContexts.Match(index))
			{

				return new Collections.CollectionImpl(this.ObjectManager,
				                                     this.ObjectManager.PropertiesModelRegistry,
				                                     this,
				                                     this.TicketMigrationManager.AllStoredTicketStructureItemContexts,
				                                     collectionId).IsAlive();
			}
			#endregion ITicketMigrationManagerImpl Members


			return false;
		}

		protected override bool GetValue(byte index, out object value)
		{
			if (base.GetValue(index, out value))
                return true;

            #region ITicketMigrationManagerImpl Members
			if (Meta.TicketMigrationManager.DefaultBusinessProcessDefinition.Match(index))
			{
				// The definition is a model object, so it is converted to API object data rather
				// than returned directly.
				value = this.ObjectManager.GetApiObjectData(this.TicketMigrationManager.DefaultBusinessProcessDefinition);
				return true;
			}
			#endregion ITicketMigrationManagerImpl Members

			return false;
		}

		/// <summary>
		/// This class adds no writable members; only the base can accept a write.
		/// </summary>
		protected override bool SetValue(byte index, object value)
		{
			if (base.SetValue(index, value))
				return true;
			return false;
		}
		protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
		{
			base.ProcessPropertyChangedEvent(publisher, propertyName);

			// Only a change to DefaultBusinessProcessDefinition queues an event here; any other
			// name gets only the base handling.
			if (propertyName == nameof(TicketMigrationManager.DefaultBusinessProcessDefinition))
			{
				EnqueuePropertyEvent(Meta.TicketMigrationManager.DefaultBusinessProcessDefinition);
			}
		}
		#endregion ModelObjectImpl Members
	}
}
