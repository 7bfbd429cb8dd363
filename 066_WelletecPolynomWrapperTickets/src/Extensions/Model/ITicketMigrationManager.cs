#nullable disable
#pragma warning disable 108
#pragma warning disable 114

using System;
using PC = Welletec.Polynom.Common;
using CR = Welletec.Polynom.Engine.Core;
using CR_Common = Welletec.Polynom.Common;
using AscSC = Welletec.Polynom.Common.Subscriptions;
using AscU = Welletec.Polynom.Wrapper.Common.Extensions.Model;
using AscSM = Welletec.Polynom.Wrapper.Security.Extensions.Model;
using AscModelTicket = Welletec.Polynom.Wrapper.Tickets.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model
{
	/// <summary>
	/// Менеджер для создания объектов. Используется для восстановления объектов данных.
	/// </summary> 
	public interface ITicketMigrationManager : AscSC.IPublisher, AscSC.ISubscriptionMember, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable
	{
		/// <summary>
		/// Метод создает бизнес-процесс.
		/// </summary>
		/// <param name="businessProcessDefinition">
		/// Описание БП.
		/// </param>
		AscModelTicket.BusinessProcesses.IBusinessProcess CreateBusinessProcess(AscModelTicket.BusinessProcesses.BusinessProcessDefinitions.IBusinessProcessDefinition businessProcessDefinition);

		/// <summary>
		/// Описание бизнес-процесса по умолчанию.
		/// </summary>
		AscModelTicket.BusinessProcesses.BusinessProcessDefinitions.IBusinessProcessDefinition DefaultBusinessProcessDefinition { get; }

		/// <summary>
		/// Метод создает шаг бизнес-процесса.
		/// </summary>
		/// <param name="laneDefinition">
		/// Описание шага.
		/// </param>
		/// <param name="businessProcess">
		/// Бизнес-процесс.
		/// </param>
		AscModelTicket.BusinessProcesses.ILane CreateLane(AscModelTicket.BusinessProcesses.BusinessProcessDefinitions.ILaneDefinition laneDefinition, AscModelTicket.BusinessProcesses.IBusinessProcess businessProcess);

		/// <summary>
		/// Метод создает конец бизнес-процесса.
		/// </summary>
		/// <param name="finishEventDefinition">
		/// Описание конца бизнес-процесса.
		/// </param>
		/// <param name="lane">
		/// Шаг.
		/// </param>
		AscModelTicket.BusinessProcesses.IFinishEvent CreateFinishEvent(AscModelTicket.BusinessProcesses.BusinessProcessDefinitions.IFinishEventDefinition finishEventDefinition, AscModelTicket.BusinessProcesses.ILane lane);

		/// <summary>
		/// Метод создает шлюз.
		/// </summary>
		/// <param name="gatewayDefinition">
		/// Описание шлюза.
		/// </param>
		/// <param name="lane">
		/// Шаг.
		/// </param>
		AscModelTicket.BusinessProcesses.IGateway CreateGateway(AscModelTicket.BusinessProcesses.BusinessProcessDefinitions.IGatewayDefinition gatewayDefinition, AscModelTicket.BusinessProcesses.ILane lane);

		/// <summary>
		/// Метод создает связь.
		/// </summary>
		/// <param name="sequenceFlowDefinition">
		/// Описание связи.
		/// </param>
		/// <param name="lane">
		/// Шаг.
		/// </param>
		AscModelTicket.BusinessProcesses.ISequenceFlow CreateSequenceFlow(AscModelTicket.BusinessProcesses.BusinessProcessDefinitions.ISequenceFlowDefinition sequenceFlowDefinition, AscModelTicket.BusinessProcesses.ILane lane);

		/// <summary>
		/// Метод создает пользовательскую задачу.
		/// </summary>
		/// <param name="userTaskDefinition">
		/// Описание пользовательской задачи.
		/// </param>
		/// <param name="lane">
		/// Шаг.
		/// </param>
		AscModelTicket.BusinessProcesses.IUserTask CreateUserTask(AscModelTicket.BusinessProcesses.BusinessProcessDefinitions.IUserTaskDefinition userTaskDefinition, AscModelTicket.BusinessProcesses.ILane lane);

		/// <summary>
		/// Метод создает поручение.
		/// </summary>
		/// <param name="businessProcess">
		/// Бизнес-процесс.
		/// </param>
		/// <param name="structureItemLocation">
		/// Местоположение в структуре.
		/// </param>
		/// <param name="dateOfCreation">
		/// Дата создания.
		/// </param>
		/// <param name="creator">
		/// Пользователь, создавший это поручение.
		/// </param>
		/// <param name="id">
		/// Идентификатор поручения.
		/// </param>
		/// <param name="status">
		/// Статус поручения.
		/// </param>
		AscModelTicket.ITicket CreateTicket(AscModelTicket.BusinessProcesses.IBusinessProcess businessProcess, string structureItemLocation, DateTime dateOfCreation, AscSM.IUser creator,
			Guid id, global::Welletec.Polynom.Wrapper.Tickets.TicketStatus status, DateTime? dateOfStart = null, DateTime? dateOfCompletion = null);

		/// <summary>
		/// Метод возвращает бизнес-процесс поручения.
		/// </summary>
		/// <param name="ticket">
		/// Поручение.
		/// </param>
		AscModelTicket.BusinessProcesses.IBusinessProcess GetBusinessProcess(AscModelTicket.ITicket ticket);

		/// <summary>
		/// Метод создает начало бизнес-процесса.
		/// </summary>
		/// <param name="startEventDefinition">
		/// Описание начала бизнес-процесса.
		/// </param>
		/// <param name="lane">
		/// Шаг.
		/// </param>
		AscModelTicket.BusinessProcesses.IStartEvent CreateStartEvent(AscModelTicket.BusinessProcesses.BusinessProcessDefinitions.IStartEventDefinition startEventDefinition, AscModelTicket.BusinessProcesses.ILane lane);

		/// <summary>
		/// Сохраненные в хранилище объекты, описывающие контекст поручения.
		/// </summary>
		AscU.IModelCollection<AscModelTicket.TicketContexts.StructureItemBasedBusinessProcess.ITicketStructureItemContextStorage> AllStoredTicketStructureItemContexts { get; }

		/// <summary>
		/// Метод создает сохраненные в хранилище данные для отображения в карточке полуручения.
		/// </summary>
		/// <param name="userTask">
		/// Пользовательская задача.
		/// </param>
		/// <param name="dateOfCompletion">
		/// Дата завершения.
		/// </param>
		AscModelTicket.BusinessProcesses.IBusinessProcessDisplayItemStored CreateBusinessProcessDisplayItemStored(AscModelTicket.BusinessProcesses.IUserTask userTask, DateTime dateOfCompletion);
	}
}
