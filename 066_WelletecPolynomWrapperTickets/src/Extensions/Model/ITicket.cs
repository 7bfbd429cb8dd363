#nullable disable
#pragma warning disable 108
#pragma warning disable 114

using System;
using System.Collections.Generic;
using AscU = Welletec.Polynom.Wrapper.Common.Extensions.Model;
using PC = Welletec.Polynom.Common;
using AscSC = Welletec.Polynom.Common.Subscriptions;
using AscSM = Welletec.Polynom.Wrapper.Security.Extensions.Model;
using AscModelTicket = Welletec.Polynom.Wrapper.Tickets.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model
{
	/// <summary>
	/// Поручение.
	/// </summary>
	public interface ITicket : AscU.Presentation.IAbleToHaveChangeableName, AscU.Presentation.IAbleToHaveName, AscU.IModelObject, AscSC.ISubscriber, AscSC.ISubscriptionMember, AscSC.IPublisher, AscU.IStoreable, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, AscU.IAbleToDie, AscU.Presentation.IAbleToHaveDescription, ITicketMessagesOwner, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents.IFilesOwner, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyValueOwner, AscU.IAbleToHaveId, AscU.IDeleteable, AscU.IInNeedToCompleteCreate, Welletec.Polynom.Wrapper.Notifications.Extensions.Model.IToastMessagesPublisher, AscU.PersistentSubscriptions.IPersistentPublisher
	{
		/// <summary>
		/// Данные по поручению.
		/// </summary>
		ITicketData Data { get; }

		/// <summary>
		/// Есть ли права на редактирование свойств поручения?
		/// </summary>
		bool CanEditAdditionalProperties { get; }

		/// <summary>
		/// Есть ли права на редактирование наименования поручения.
		/// </summary>
		bool CanEditName { get; }

		/// <summary>
		/// Есть ли права на редактирование описания поручения.
		/// </summary>
		bool CanEditDescription { get; }

		/// <summary>
		/// Есть ли права на редактирование номера поручения.
		/// </summary>
		bool CanEditNumber { get; }

		/// <summary>
		/// Номер поручения.
		/// </summary>
		string Number { get; set; }

		/// <summary>
		/// Дата создания поручения.
		/// </summary>
		DateTime DateOfCreation { get; }

		/// <summary>
		/// Дата начала поручения.
		/// </summary>
		DateTime DateOfStart { get; set; }

		/// <summary>
		/// Есть ли права на редактирование плановой даты завершения поручения?
		/// </summary>
		bool CanEditPlannedDateOfCompletion { get; }

		/// <summary>
		/// Плановая дата завершения поручения.
		/// </summary>
		DateTime PlannedDateOfCompletion { get; set; }

		/// <summary>
		/// Фактическая дата завершения поручения.
		/// </summary>
		DateTime DateOfCompletion { get; set; }

		/// <summary>
		/// Есть ли права на редактирование местоположения в структуре?
		/// </summary>
		bool CanEditStructureItemLocation { get; }

		/// <summary>
		/// Местоположение поручения в структуре.
		/// </summary>
		string StructureItemLocation { get; }

		/// <summary>
		/// Устанавливает местоположение поручения в структуре.
		/// </summary>
		/// <param name="value">
		/// Новое значение для местоположения.
		/// </param>
		/// <param name="comment">
		/// Комментарий.
		/// </param>
		/// <param name="rebuildExecution">
		/// Перестроить выполнение?
		/// </param>
		/// <param name="rebuildApproving">
		/// Перестроить согласование?
		/// </param>
		void SetStructureItemLocation(string value, string comment, bool rebuildExecution, bool rebuildApproving);

		/// <summary>
		/// Есть ли права на редактирование расположения в классификации объектов?
		/// </summary>
		bool CanEditObjectLocation { get; }

		/// <summary>
		/// Расположение в классификации объектов.
		/// </summary>
		string ObjectLocation { get; }

		/// <summary>
		/// Устанавливает местоположение поручения в классификации объектов.
		/// </summary>
		/// <param name="value">
		/// Новое значение для местоположения.
		/// </param>
		/// <param name="comment">
		/// Комментарий.
		/// </param>
		void SetObjectLocation(string value, string comment);

		/// <summary>
		/// Есть ли права на редактирование характера поручения?
		/// </summary>
		bool CanEditNature { get; }

		/// <summary>
		/// Характер поручения.
		/// </summary>
		global::Welletec.Polynom.Wrapper.Tickets.TicketNature Nature { get; set; }

		/// <summary>
		/// Статус поручения.
		/// </summary>
		global::Welletec.Polynom.Wrapper.Tickets.TicketStatus Status { get; set; }

		/// <summary>
		/// Есть ли права на редактирование приоритета поручения?
		/// </summary>
		bool CanEditPriority { get; }

		/// <summary>
		/// Приоритет поручения.
		/// </summary>
		global::Welletec.Polynom.Wrapper.Tickets.TicketPriority Priority { get; set; }

		/// <summary>
		/// Бизнес-процесс поручения.
		/// </summary>
		AscModelTicket.BusinessProcesses.IBusinessProcess BusinessProcess { get; }

		/// <summary>
		/// Пользователь, создавший это поручение.
		/// </summary>
		AscSM.IUser Creator { get; }

		/// <summary>
		/// Есть ли права на редактирование ответственного за поручением?
		/// </summary>
		bool CanEditCurrentAccountableUser { get; }

		/// <summary>
		/// Ответственный за выполнение/действие над поручением.
		/// </summary>
		AscSM.IUser CurrentAccountableUser { get; }

		/// <summary>
		/// Устанавливает нового ответственного для поручения.
		/// </summary>
		/// <param name="value">
		/// Новое значение для ответственного.
		/// </param>
		/// <param name="comment">
		/// Комментарий.
		/// </param>
		void SetCurrentAccountableUser(AscSM.IUser value, string comment);

		/// <summary>
		/// Доступные команды.
		/// </summary>
		IList<Model.BusinessProcesses.Commands.IBusinessProcessCommand> Commands { get; }

		/// <summary>
		/// Является ли текущий пользователь ответственным у текущего шага (т.е. в случае согласования имеются в виду согласования).
		/// </summary>
		bool IsCurrentUserOwnerOfCurrentLane { get; }

		/// <summary>
		/// Является ли текущий пользователь ответственным у одного из шагов.
		/// </summary>
		bool IsCurrentUserOwnerOfAnyLane { get; }

		/// <summary>
		/// Есть ли права на удаление этого поручения?
		/// </summary>
		bool CanDelete { get; }

		/// <summary>
		/// Есть ли права на изменение влоежний этого поручения?
		/// </summary>
		bool CanEditAttachments { get; }

		/// <summary>
		/// В поручении есть действия.
		/// </summary>
		AscU.IModelCollection<AscModelTicket.BusinessProcesses.IBusinessProcessDisplayItem> BusinessProcessDisplayItems { get; }

		/// <summary>
		/// В поручении есть комментарии.
		/// </summary>
		AscU.IModelCollection<AscModelTicket.ITicketMessage> Comments { get; }

		/// <summary>
		/// В поручении есть события системы.
		/// </summary>
		AscU.IModelCollection<AscModelTicket.ITicketMessage> SystemEvents { get; }

		/// <summary>
		/// Метод вызывается, когда изменится текущий узел.
		/// </summary>
		/// <param name="oldCurrentNode">
		/// Старый текущий узел.
		/// </param>
		/// <param name="newCurrentNode">
		/// Новый текущий узел.
		/// </param>
		void OnCurrentNodeChanged(AscModelTicket.BusinessProcesses.IBusinessProcessItem oldCurrentNode, AscModelTicket.BusinessProcesses.IBusinessProcessItem newCurrentNode);

		/// <summary>
		/// Метод вызывается, когда выполнилась команда.
		/// </summary>
		/// <param name="newBusinessProcessItem">
		/// Новый пункт бизнес-процесса.
		/// </param>
		/// <param name="comment">
		/// Комментарий.
		/// </param>
		void OnExecutedCommand(AscModelTicket.BusinessProcesses.IBusinessProcessItem newBusinessProcessItem, string comment);

		/// <summary>
		/// Метод вызывается, когда сменился ответственный.
		/// </summary>
		void OnCurrentAccountableUserChanged();

		/// <summary>
		/// Метод вызывается, когда сменился бизнес-процесс.
		/// </summary>
		void OnBusinessProcessChanged();

		/// <summary>
		/// Отослать сообщение администратору.
		/// </summary>
		/// <param name="reportMessage">
		/// Текст сообщения.
		/// </param>
		void ReportToAdministrator(string reportMessage);

		/// <summary>
		/// Можно ли отозвать поручение?
		/// </summary>
		bool CanRevoke { get; }

		/// <summary>
		/// Отзывает поручение.
		/// </summary>
		/// <param name="comment">
		/// Комментарий.
		/// </param>
		void Revoke(string comment);

		/// <summary>
		/// Добавляет этап согласования.
		/// </summary>
		void AddApprovementStage();

		/// <summary>
		/// Можно ли добавить этап согласования?
		/// </summary>
		bool CanAddApprovementStage { get; }

		/// <summary>
		/// Допускается ли редактирование при текущем состоянии поручения?
		/// </summary>
		bool IsAllowedToEditByCurrentStatus { get; }

		/// <summary>
		/// Подписан ли текущий пользователь?
		/// </summary>
		bool IsSubscribedByCurrentUser { get; set; }

		/// <summary>
		/// Подписан ли указанный пользователь?
		/// </summary>
		/// <param name="user">
		/// Пользователь.
		/// </param>
		bool IsSubscribedByUser(AscSM.IUser user);

		/// <summary>
		/// Добавляет подписчика.
		/// </summary>
		/// <param name="user">
		/// Пользователь.
		/// </param>
		void AddSubscriber(AscSM.IUser user);

		/// <summary>
		/// Удаляет подписчика
		/// </summary>
		/// <param name="user">
		/// Пользователь.
		/// </param>
		void RemoveSubscriber(AscSM.IUser user);

		/// <summary>
		/// Непрочитано ли поручение текущим пользователем?
		/// </summary>
		bool IsUnread { get; set; }

		/// <summary>
		/// Устанавливает признак непрочитанности поручения указанному пользователю.
		/// </summary>
		/// <param name="user">
		/// Пользователь.
		/// </param>
		/// <param name="value">
		/// Признак непрочитанности.
		/// </param>
		void SetIsUnreadFor(AscSM.IUser user, bool value);

		/// <summary>
		/// Возвращает признак непрочитанности поручения указанному пользователю.
		/// </summary>
		/// <param name="user">
		/// Пользователь.
		/// </param>
		bool IsUnreadFor(AscSM.IUser user);

		/// <summary>
		/// Устанавливает признак непрочитанности поручения, кроме текущего пользователя (то есть тем, кто взаимжодействует).
		/// </summary>
		void SetUnreadStatusForInvolvedUsers();

		/// <summary>
		/// Создает комментарий.
		/// </summary>
		/// <param name="owner">
		/// Создатель комментария.
		/// </param>
		/// <param name="body">
		/// Тело комментария.
		/// </param>
		AscModelTicket.ITicketMessage CreateComment(AscModelTicket.ITicketMessagesOwner owner, string body);

		/// <summary>
		/// Убирает избыточные реализованные согласования.
		/// </summary>
		void RemoveRedundantRealizedContracts();
	}
}
