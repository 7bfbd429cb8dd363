using System;


using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;




using Welletec.Polynom.Api;
using Welletec.Polynom.Api.Metadata;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Metadata.Base;


namespace Welletec.Polynom.Api.Objects
{
    /// <summary>
    /// Объект типа "Менеджер миграции процессов" Менеджер миграции процессов. См. документацию к системе.
    /// Имя в системе TicketMigrationManager
    /// </summary>
	internal class TicketMigrationManager : ApiObject, ITicketMigrationManager
	{
        #region Fields
        /// <summary>
        /// DefaultBusinessProcessDefinition and SetValue both read and write this field.
        /// </summary>
        private IBusinessProcessDefinition _defaultBusinessProcessDefinition;
        /// <summary>
        /// Only the AllStoredTicketStructureItemContexts getter touches this field.
        /// </summary>
        private Welletec.Polynom.Api.Collections.ManagedApiCollection _allStoredTicketStructureItemContexts;
        #endregion

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="apiObjectMeta">Имя</param>
        /// <param name="objectId">Идентификатор</param>
        public TicketMigrationManager(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId) {}

        /// <summary>
        /// Вид бизнес-процесса по умолчанию
        /// BusinessProcessDefinition
        /// </summary>
        public IBusinessProcessDefinition DefaultBusinessProcessDefinition 
        {
            // _defaultBusinessProcessDefinition is passed by reference, and it is the same field
            // SetValue writes. A value pushed through SetValue and a value requested here
            // therefore share one slot.
            get { return this.RequestData<IBusinessProcessDefinition>(Meta.TicketMigrationManager.DefaultBusinessProcessDefinition, ref _defaultBusinessProcessDefinition); }
            }

        /// <summary>
        /// Коллекция, содержащая funcs:
        /// - TicketStructureItemStorage.TicketStructureItem
        /// - TicketStructureItem.TicketStructureItemContext
        /// - TicketStructureItemContext.StorageObject:Task:Task.Name
        /// - TicketStructureItemContext.StorageObject:Task:Task.Ticket
        /// - TicketStructureItemContext.StorageObject:Task:Task.Results.Result
        /// - TicketStructureItemContext.StorageObject:Task:Task.InitialObjects
        /// - StorageObjectSet.Item.Item
        /// - TicketStructureItemContext.StorageObject:Task:Task.Task.StructureItem
        /// </summary>
        public IApiReadOnlyCollection<ITicketStructureItemContextStorage> AllStoredTicketStructureItemContexts 
        {
            // The field is the untyped ManagedApiCollection, and this getter is the only place it
            // is given its element type. Because SetValue never assigns it, the field is filled
            // only through this call.
            get { return this.EnsureManagedCollection<ITicketStructureItemContextStorage>(Meta.TicketMigrationManager.AllStoredTicketStructureItemContexts, ref _allStoredTicketStructureItemContexts); }
        }
        /// <summary>
        /// Создает объект «Бизнес-процесс».
        /// Результат:
        /// Созданный объект
        /// Параметры:
        /// - businessProcessDefinition: Вид бизнес-процесса, для которого создается объект «Бизнес-процесс».
        /// </summary>
		public IBusinessProcess CreateBusinessProcess(IBusinessProcessDefinition businessProcessDefinition)
		{
		    // Like the other create calls, this passes itself as the target of the remote call.
		    // The array carries the arguments in the order named by the meta method.
		    return ProxyClient.Execute<IBusinessProcess, ITicketMigrationManager>(this, Meta.TicketMigrationManager.CreateBusinessProcessByBusinessProcessDefinition,new object[]{businessProcessDefinition});
		}
        /// <summary>
        /// Создает объект «Дорожка».
        /// Результат:
        /// Созданный объект
        /// Параметры:
        /// - laneDefinition: Вид дорожки, для которого создается объект «Дорожка».
        /// - businessProcess: Бизнес-процесс, для которого создается дорожка «Дорожка».
        /// </summary>
		public ILane CreateLane(ILaneDefinition laneDefinition, IBusinessProcess businessProcess)
		{
		    // The definition comes first and the process second, matching the order in the meta
		    // name.
		    return ProxyClient.Execute<ILane, ITicketMigrationManager>(this, Meta.TicketMigrationManager.CreateLaneByLaneDefinitionAndBusinessProcess,new object[]{laneDefinition,businessProcess});
		}
        /// <summary>
        /// Создает конечное событие(FinishEvent).
        /// Результат:
        /// Созданное конечное событие
        /// Параметры:
        /// - finishEventDefinition: Вид конечного события, на основан которого создается конечное событие
        /// - lane: Дорожка, на которой создается конечное событие
        /// </summary>
		public IFinishEvent CreateFinishEvent(IFinishEventDefinition finishEventDefinition, ILane lane)
		{
		    return ProxyClient.Execute<IFinishEvent, ITicketMigrationManager>(this, Meta.TicketMigrationManager.CreateFinishEventByFinishEventDefinitionAndLane,new object[]{finishEventDefinition,lane});
		}
        /// <summary>
        /// Создает узел типа «GateWay»
        /// Результат:
        /// Созданный узел
        /// Параметры:
        /// - gatewayDefinition: Вид GateWay
        /// - lane: Дорожка, для которой создается узел типа «GateWay».
        /// </summary>
		public IGateway CreateGateway(IGatewayDefinition gatewayDefinition, ILane lane)
		{
		    return ProxyClient.Execute<IGateway, ITicketMigrationManager>(this, Meta.TicketMigrationManager.CreateGatewayByGatewayDefinitionAndLane,new object[]{gatewayDefinition,lane});
		}
        /// <summary>
        /// Создает переход
        /// Результат:
        /// Созданный переход
        /// Параметры:
        /// - sequenceFlowDefinition: Вид перехода, для которого создается переход.
        /// - lane: Дорожка, для которой создается переход.
        /// </summary>
		public ISequenceFlow CreateSequenceFlow(ISequenceFlowDefinition sequenceFlowDefinition, ILane lane)
		{
		    return ProxyClient.Execute<ISequenceFlow, ITicketMigrationManager>(this, Meta.TicketMigrationManager.CreateSequenceFlowBySequenceFlowDefinitionAndLane,new object[]{sequenceFlowDefinition,lane});
		}
        /// <summary>
        /// Создает задачу
        /// Результат:
        /// Созданная задача
        /// Параметры:
        /// - userTaskDefinition: Вид задачи, для которого создается задача.
        /// - lane: Дорожка, для которой создается задача.
        /// </summary>
		public IUserTask CreateUserTask(IUserTaskDefinition userTaskDefinition, ILane lane)
		{
		    return ProxyClient.Execute<IUserTask, ITicketMigrationManager>(this, Meta.TicketMigrationManager.CreateUserTaskByUserTaskDefinitionAndLane,new object[]{userTaskDefinition,lane});
		}
        /// <summary>
        /// Создает поручение
        /// Результат:
        /// Созданное поручение
        /// Параметры:
        /// - businessProcess: Бизнес-процесс, для которого создается поручение.
        /// - structureItemLocation: Путь расположения структурного элемента
        /// - dateOfCreation: Дата создания поручения
        /// - creator: Автор поручения
        /// - id: Идентификатор поручения
        /// - status: Состояние поручения
        /// - dateOfStart: Фактическая дата начала работы по поручению
        /// - dateOfCompletion: Дата завершения поручения
        /// </summary>
		public ITicket CreateTicket(IBusinessProcess businessProcess, string structureItemLocation, DateTime dateOfCreation, IUser creator, Guid id, TicketStatus status, DateTime? dateOfStart = default, DateTime? dateOfCompletion = default)
		{
		    // The status is sent as a byte, and both dates go as null when the caller omits them.
		    // The array order must follow the parameter order spelled out in the meta method name.
		    // Adding, dropping or reordering a parameter means changing both the array and the
		    // meta member.
		    return ProxyClient.Execute<ITicket, ITicketMigrationManager>(this, Meta.TicketMigrationManager.CreateTicketByBusinessProcessAndStructureItemLocationAndDateOfCreationAndCreatorAndIdAndStatusAndDateOfStartAndDateOfCompletion,new object[]{businessProcess,structureItemLocation,dateOfCreation,creator,id,(byte)status,dateOfStart,dateOfCompletion});
		}
        /// <summary>
        /// Возвращает объект «Бизнес-процесс».
        /// Результат:
        /// Бизнес-процесс, для которого создана указанная карточка.
        /// Параметры:
        /// - ticket: Карточка поручения для которой необходимо получить бизнес-процесс
        /// </summary>
		public IBusinessProcess GetBusinessProcess(ITicket ticket)
		{
		    // This method only reads. It creates nothing on the server, unlike its neighbours.
		    return ProxyClient.Execute<IBusinessProcess, ITicketMigrationManager>(this, Meta.TicketMigrationManager.GetBusinessProcessByTicket,new object[]{ticket});
		}
        /// <summary>
        /// Создает начальное событие(StartEvent).
        /// Результат:
        /// Созданное начальное событие
        /// Параметры:
        /// - startEventDefinition: Вид начального события, на основан которого создается начальное событие
        /// - lane: Дорожка, на которой создается начальное событие
        /// </summary>
		public IStartEvent CreateStartEvent(IStartEventDefinition startEventDefinition, ILane lane)
		{
		    return ProxyClient.Execute<IStartEvent, ITicketMigrationManager>(this, Meta.TicketMigrationManager.CreateStartEventByStartEventDefinitionAndLane,new object[]{startEventDefinition,lane});
		}
        /// <summary>
        /// Создает объект «Элемент отображения бизнес-процесса для мигрируемых задач (Хранимое)».
        /// Результат:
        /// Созданный объект
        /// Параметры:
        /// - userTask: Задача, для которой необходимо создать объект «Элемент отображения бизнес-процесса для мигрируемых задач (Хранимое)».
        /// - dateOfCompletion: Дата закрытия задачи
        /// </summary>
		public IBusinessProcessDisplayItemStored CreateBusinessProcessDisplayItemStored(IUserTask userTask, DateTime dateOfCompletion)
		{
		    // dateOfCompletion is not nullable here, unlike in CreateTicket, so the caller must
		    // always supply a date.
		    return ProxyClient.Execute<IBusinessProcessDisplayItemStored, ITicketMigrationManager>(this, Meta.TicketMigrationManager.CreateBusinessProcessDisplayItemStoredByUserTaskAndDateOfCompletion,new object[]{userTask,dateOfCompletion});
		}

        #region Internal
        /// <summary>
        /// Установка значения свойству типа объект
        /// </summary>
        /// <param name="index">Metaинформация о свойстве</param>
        /// <param name="value">Устанавливаемое значение</param>
        /// <returns>Успех установки</returns>
        protected override bool SetValue(byte index, object value)
        {
            // The base class gets the first chance to claim the index. Only indexes it rejects are
            // checked against this type's own properties.
            if (base.SetValue(index, value))
            {
                return true;
            }
			// DefaultBusinessProcessDefinition is the only property of this type that can be set
			// from a server value.
			if(Meta.TicketMigrationManager.DefaultBusinessProcessDefinition.Match(index))
			{
				// A value of any other type throws InvalidCastException here. A null passes the
				// cast and clears the field.
				_defaultBusinessProcessDefinition = (IBusinessProcessDefinition)value;
				return true;
			}
            // False tells the caller that neither this class nor its base owns the index.
            // AllStoredTicketStructureItemContexts has no branch here, so an index for it also
            // ends here.
            return false;
        }
        #endregion
    }
}
