#nullable disable
#pragma warning disable 108
#pragma warning disable 114

using PC = Welletec.Polynom.Common;
using AscU = Welletec.Polynom.Wrapper.Common.Extensions.Model;
using AscP = Welletec.Polynom.Wrapper.Properties.Extensions.Model;
using AscModelTicket = Welletec.Polynom.Wrapper.Tickets.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model
{
	/// <summary>
	/// Фабрика объектов модели.
	/// </summary>
	public interface ITicketsModelFactory : AscU.IModelObjectsFactory, System.IDisposable,
		// The one factory of every wrapper registry that TicketsModelRegistry.Create builds.
		AscU.ICommonModelFactory, Welletec.Polynom.Wrapper.Security.Extensions.Model.ISecurityModelFactory, Welletec.Polynom.Wrapper.Storage.Extensions.Model.IStorageModelFactory, Welletec.Polynom.Wrapper.Measurements.Extensions.Model.IMeasurementsModelFactory, Welletec.Polynom.Wrapper.Notifications.Extensions.Model.INotificationsModelFactory, AscP.IPropertiesModelFactory, AscP.Applicability.IApplicabilityPackageFactory, AscP.Catalogization.ICatalogizationPackageFactory, AscP.ClassIds.IClassIdsPackageFactory, AscP.Concepts.IConceptsPackageFactory, AscP.Contracts.IContractsPackageFactory, AscP.Definitions.IDefinitionsPackageFactory, AscP.Documents.IDocumentsPackageFactory, AscP.ElementFactories.IElementFactoriesPackageFactory, AscP.Favorites.IFavoritesPackageFactory, AscP.Formulas.IFormulasPackageFactory, AscP.Links.ILinksPackageFactory, AscP.Mdm.IMdmPackageFactory, AscP.Ownership.IOwnershipPackageFactory, AscP.PropertyDefinitions.IPropertyDefinitionsPackageFactory, AscP.RestrictedLists.IRestrictedListPackageFactory, AscP.Scopes.IScopesPackageFactory, AscP.Search.ISearchPackageFactory, AscP.SerialNumbersPackage.ISerialNumbersPackageFactory, AscP.StandardReferences.IStandardReferencesPackageFactory, AscP.Viewpoints.IViewpointPackageFactory
	{
		/// <summary>
		/// Метод выполняет инициализацию.
		/// </summary>
		/// <param name="registry">
		/// Реестр объектов модели.
		/// </param>
		void Init(AscModelTicket.ITicketsModelRegistry registry);

		/// <summary>
		/// Метод создает поручение.
		/// </summary>
		/// <param name="data">
		/// Данные по поручению.
		/// </param>
		AscModelTicket.ITicket CreateTicket(global::Welletec.Polynom.Wrapper.Tickets.ITicketData data);

		/// <summary>
		/// Метод создает менеджер поручений.
		/// </summary>
		/// <param name="data">
		/// Данные по менеджеру поручений.
		/// </param>
		AscModelTicket.ITicketsManager CreateTicketsManager(global::Welletec.Polynom.Wrapper.Tickets.ITicketsManagerData data);

		/// <summary>
		/// Метод создает TicketMigrationManager.
		/// </summary>
		AscModelTicket.ITicketMigrationManager CreateTicketMigrationManager();

		/// <summary>
		/// Метод создает объект BusinessProcessDefinition.
		/// </summary>
		/// <param name="data">
		/// Данные по описанию бизнес-процесса.
		/// </param>
		AscModelTicket.BusinessProcesses.BusinessProcessDefinitions.IBusinessProcessDefinition CreateBusinessProcessDefinition(IBusinessProcessDefinitionData data);

		/// <summary>
		/// Метод создает объект FinishEventDefinition.
		/// </summary>
		/// <param name="data">
		/// Данные по описанию конца бизнес-процесса.
		/// </param>
		AscModelTicket.BusinessProcesses.BusinessProcessDefinitions.IFinishEventDefinition CreateFinishEventDefinition(IFinishEventDefinitionData data);

		/// <summary>
		/// Метод создает объект GatewayDefinition.
		/// </summary>
		/// <param name="data">
		/// Данные по описанию шлюза.
		/// </param>
		AscModelTicket.BusinessProcesses.BusinessProcessDefinitions.IGatewayDefinition CreateGatewayDefinition(IGatewayDefinitionData data);

		/// <summary>
		/// Метод создает объект LaneDefinition.
		/// </summary>
		/// <param name="data">
		/// Данные по описанию шага.
		/// </param>
		AscModelTicket.BusinessProcesses.BusinessProcessDefinitions.ILaneDefinition CreateLaneDefinition(ILaneDefinitionData data);

		/// <summary>
		/// Метод создает объект StartEventDefinition.
		/// </summary>
		/// <param name="data">
		/// Данные по описанию начала бизнес-процесса.
		/// </param>
		AscModelTicket.BusinessProcesses.BusinessProcessDefinitions.IStartEventDefinition CreateStartEventDefinition(IStartEventDefinitionData data);

		/// <summary>
		/// Метод создает объект UserTaskDefinition.
		/// </summary>
		/// <param name="data">
		/// Данные по описанию пользовательской задачи.
		/// </param>
		AscModelTicket.BusinessProcesses.BusinessProcessDefinitions.IUserTaskDefinition CreateUserTaskDefinition(IUserTaskDefinitionData data);

		/// <summary>
		/// Метод создает объект BusinessProcess.
		/// </summary>
		/// <param name="data">
		/// Данные по бизнес-процессу.
		/// </param>
		AscModelTicket.BusinessProcesses.IBusinessProcess CreateBusinessProcess(IBusinessProcessData data);

		/// <summary>
		/// Метод создает объект FinishEvent.
		/// </summary>
		/// <param name="data">
		/// Данные по концу бизнес-процесса.
		/// </param>
		AscModelTicket.BusinessProcesses.IFinishEvent CreateFinishEvent(IFinishEventData data);

		/// <summary>
		/// Метод создает объект Gateway.
		/// </summary>
		/// <param name="data">
		/// Данные по шлюзу.
		/// </param>
		AscModelTicket.BusinessProcesses.IGateway CreateGateway(IGatewayData data);

		/// <summary>
		/// Метод создает объект Lane.
		/// </summary>
		/// <param name="data">
		/// Данные по шагу.
		/// </param>
		AscModelTicket.BusinessProcesses.ILane CreateLane(ILaneData data);

		/// <summary>
		/// Метод создает объект StartEvent.
		/// </summary>
		/// <param name="data">
		/// Данные по началу бизнес-процесса.
		/// </param>
		AscModelTicket.BusinessProcesses.IStartEvent CreateStartEvent(IStartEventData data);

		/// <summary>
		/// Метод создает объект UserTask.
		/// </summary>
		/// <param name="data">
		/// Данные по пользовательской задаче.
		/// </param>
		AscModelTicket.BusinessProcesses.IUserTask CreateUserTask(IUserTaskData data);

		/// <summary>
		/// Метод создает объект TicketMessage.
		/// </summary>
		/// <param name="data">
		/// Данные по сообщению.
		/// </param>
		AscModelTicket.ITicketMessage CreateTicketMessage(ITicketMessageData data);

		/// <summary>
		/// Метод создает объект TicketAccountableUsersSource.
		/// </summary>
		/// <param name="data">
		/// Данные по источнику данных об ответственном.
		/// </param>
		AscModelTicket.TicketContexts.StructureItemBasedBusinessProcess.ITicketStructureItemContext CreateTicketAccountableUsersSource(ITicketStructureItemContextData data);

		/// <summary>
		/// Метод создает объект TicketStructureItemContextStorage.
		/// </summary>
		/// <param name="data">
		/// Данные по сохраненному в хранилище источнику данных об ответственных.
		/// </param>
		AscModelTicket.TicketContexts.StructureItemBasedBusinessProcess.ITicketStructureItemContextStorageStored CreateTicketStructureItemContextStorageStored(ITicketStructureItemContextStorageData data);

		/// <summary>
		/// Метод создает объект AccountableSecurityElementsContainerStored.
		/// </summary>
		/// <param name="data">
		/// Данные по контейнеру элементов безопасности для для определения ответственных за выполнением.
		/// </param>
		AscModelTicket.TicketContexts.StructureItemBasedBusinessProcess.IAccountableSecurityElementsContainerStored CreateAccountableSecurityElementsContainerStored(IAccountableSecurityElementsContainerData data);

		/// <summary>
		/// Метод создает ITicketMessagesOwnerBehavior.
		/// </summary>
		/// <param name="owner">
		/// Владелец сообщений в карточке поручения.
		/// </param>
		AscModelTicket.ITicketMessagesOwnerBehavior CreateTicketMessagesOwnerBehavior(AscModelTicket.ITicketMessagesOwner owner);

		/// <summary>
		/// Метод создает объект TicketStructureItemContextStorage.
		/// </summary>
		/// <param name="structureItem">
		/// Объект в структуре.
		/// </param>
		AscModelTicket.TicketContexts.StructureItemBasedBusinessProcess.ITicketStructureItemContextStorage CreateStructureItemBusinessProcessUsersInfoStorage(AscP.StandardReferences.IStructureItem structureItem);

		/// <summary>
		/// Метод создает объект SequenceFlowDefinition.
		/// </summary>
		/// <param name="data">
		/// Данные по описанию связи.
		/// </param>
		AscModelTicket.BusinessProcesses.BusinessProcessDefinitions.ISequenceFlowDefinition CreateSequenceFlowDefinition(ISequenceFlowDefinitionData data);

		/// <summary>
		/// Метод создает объект ISequenceFlow.
		/// </summary>
		/// <param name="data">
		/// Данные по связи.
		/// </param>
		AscModelTicket.BusinessProcesses.ISequenceFlow CreateSequenceFlow(ISequenceFlowData data);

		/// <summary>
		/// Метод создает объект ApprovementStageStored.
		/// </summary>
		/// <param name="data">
		/// Данные по сохраненным данным об этапе согласования.
		/// </param>
		AscModelTicket.TicketContexts.StructureItemBasedBusinessProcess.IApprovementStageStored CreateApprovementStageStored(IApprovementStageData data);

		/// <summary>
		/// Метод создает объект ApprovementStage.
		/// </summary>
		/// <param name="stageStored">
		/// Данные по сохраненным данным об этапе согласования.
		/// </param>
		/// <param name="isOverriden">
		/// Признак того, что этап создан в результате перестроения согласования.
		/// </param>
		AscModelTicket.TicketContexts.StructureItemBasedBusinessProcess.IApprovementStage CreateApprovementStage(AscModelTicket.TicketContexts.StructureItemBasedBusinessProcess.IApprovementStageStored stageStored, bool isOverriden);

		/// <summary>
		/// Метод создает AccountableSecurityElementsContainer.
		/// </summary>
		/// <param name="accountableSecurityElementsContainerOwner">
		/// Владелец очереди элементов безопасности для определения ответственных за выполнением поручения.
		/// </param>
		/// <param name="storedContainer">
		/// Хранимая информация об очереди элементов безопасности для определения ответственных за выполнением поручения.
		/// </param>
		/// <param name="isOverriden">
		/// Признак того, что этап создан в результате перестроения согласования.
		/// </param>
		AscModelTicket.TicketContexts.StructureItemBasedBusinessProcess.IAccountableSecurityElementsContainer CreateAccountableSecurityElementsContainer(AscModelTicket.TicketContexts.StructureItemBasedBusinessProcess.IAccountableSecurityElementsContainerOwner accountableSecurityElementsContainerOwner, AscModelTicket.TicketContexts.StructureItemBasedBusinessProcess.IAccountableSecurityElementsContainerStored storedContainer, bool isOverriden);

		/// <summary>
		/// Метод создает объект BusinessProcessDisplayItemStored.
		/// </summary>
		/// <param name="data">
		/// Данные по сохраненным данным о действиях.
		/// </param>
		AscModelTicket.BusinessProcesses.IBusinessProcessDisplayItemStored CreateBusinessProcessDisplayItemStored(IBusinessProcessDisplayItemData data);

		/// <summary>
		/// Метод создает объект BusinessProcessDisplayItem.
		/// </summary>
		/// <param name="userTask">
		/// Пользовательская задача.
		/// </param>
		/// <param name="storedItem">
		/// Сохраненные данные.
		/// </param>
		AscModelTicket.BusinessProcesses.IBusinessProcessDisplayItem CreateBusinessProcessDisplayItem(AscModelTicket.BusinessProcesses.IUserTask userTask, AscModelTicket.BusinessProcesses.IBusinessProcessDisplayItemStored storedItem);

		/// <summary>
		/// Метод создает объект TicketsLogRecord.
		/// </summary>
		/// <param name="data">
		/// Данные по записи в журнале поручений.
		/// </param>
		AscModelTicket.TicketsLogs.ITicketsLogRecord CreateTicketsLogRecord(ITicketsLogRecordData data);

		/// <summary>
		/// Метод создает объект TicketsLogStored.
		/// </summary>
		/// <param name="data">
		/// Данные по сохраненных в хранилище данных журнала поручений.
		/// </param>
		AscModelTicket.TicketsLogs.ITicketsLogStored CreateTicketsLogStored(ITicketsLogData data);

		/// <summary>
		/// Метод создает объект TicketsLog.
		/// </summary>
		/// <param name="sourceObject">
		/// Объект структуры.
		/// </param>
		AscModelTicket.TicketsLogs.ITicketsLog CreateTicketsLog(AscP.Catalogization.IClassificationItem sourceObject);

		/// <summary>
		/// Метод создает объект TicketsCategory.
		/// </summary>
		/// <param name="ticketsManager">
		/// Менеджер поручений.
		/// </param>
		AscModelTicket.Categories.ITicketsCategory CreateAllTicketsCategory(AscModelTicket.ITicketsManager ticketsManager);

		/// <summary>
		/// Метод создает объект TicketsCategory.
		/// </summary>
		/// <param name="ticketsManager">
		/// Менеджер поручений.
		/// </param>
		AscModelTicket.Categories.ITicketsCategory CreateMyRelatedTicketsCategory(AscModelTicket.ITicketsManager ticketsManager);

		/// <summary>
		/// Метод создает объект TicketsCategory.
		/// </summary>
		/// <param name="ticketsManager">
		/// Менеджер поручений.
		/// </param>
		AscModelTicket.Categories.ITicketsCategory CreateMyInactiveTicketsCategory(AscModelTicket.ITicketsManager ticketsManager);

		/// <summary>
		/// Метод создает объект TicketsCategory.
		/// </summary>
		/// <param name="ticketsManager">
		/// Менеджер поручений.
		/// </param>
		AscModelTicket.Categories.ITicketsCategory CreateMyOutgoingTicketsCategory(AscModelTicket.ITicketsManager ticketsManager);

		/// <summary>
		/// Метод создает объект TicketsCategory.
		/// </summary>
		/// <param name="ticketsManager">
		/// Менеджер поручений.
		/// </param>
		AscModelTicket.Categories.ITicketsCategory CreateMyFinishedTicketsCategory(AscModelTicket.ITicketsManager ticketsManager);

		/// <summary>
		/// Метод создает объект TicketsCategory.
		/// </summary>
		/// <param name="ticketsManager">
		/// Менеджер поручений.
		/// </param>
		AscModelTicket.Categories.ITicketsCategory CreateMyIncomingTicketsCategory(AscModelTicket.ITicketsManager ticketsManager);

		/// <summary>
		/// Метод создает объект TicketsCategory.
		/// </summary>
		/// <param name="ticketsManager">
		/// Менеджер поручений.
		/// </param>
		AscModelTicket.Categories.ITicketsCategory CreateMyProcessedTicketsCategory(AscModelTicket.ITicketsManager ticketsManager);

		/// <summary>
		/// Метод создает объект TicketUserOptions.
		/// </summary>
		/// <param name="data">
		/// Данные по пользовательским настройкам по поручениям.
		/// </param>
		AscModelTicket.Security.ITicketUserOptions CreateTicketUserOptions(ITicketUserOptionsData data);
	}
}
