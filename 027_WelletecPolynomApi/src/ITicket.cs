using System;
using System.Collections.Generic;

namespace Welletec.Polynom.Api
{
	/// <summary>
	/// Заявка
	/// </summary>
	public interface ITicket
		: IAbleToHaveChangeableName, IAbleToHaveDescription, IDeleteableApiObject, IFilesOwner, ITicketMessagesOwner
	{
		/// <summary>
		/// Можно ли менять имя
		/// </summary>
		bool CanEditName { get; }

		/// <summary>
		/// Можно ли менять описание
		/// </summary>
		bool CanEditDescription { get; }

		/// <summary>
		/// Состояние заявки
		/// </summary>
		TicketStatus Status { get; }

		/// <summary>
		/// Доступные команды бизнес-процесса
		/// </summary>
		IEnumerable<IBusinessProcessCommand> Commands { get; }

		/// <summary>
		/// Можно ли менять приоритет заявки
		/// </summary>
		bool CanEditPriority { get; }

		/// <summary>
		/// Приоритет заявки
		/// </summary>
		TicketPriority Priority { get; set; }

		/// <summary>
		/// Пользователь, который создал заявку
		/// </summary>
		IUser Creator { get; }

		/// <summary>
		/// Можно ли изменять текущего ответственного пользователя
		/// </summary>
		bool CanEditCurrentAccountableUser { get; }

		/// <summary>
		/// Текущий ответственный пользователь
		/// </summary>
		IUser CurrentAccountableUser { get; }

		/// <summary>
		/// Дата создания
		/// </summary>
		DateTime DateOfCreation { get; }

		/// <summary>
		/// Дата окончания
		/// </summary>
		DateTime DateOfCompletion { get; }

		/// <summary>
		/// Дата начала
		/// </summary>
		DateTime DateOfStart { get; }

		/// <summary>
		/// Можно ли изменять плановую дату окончания
		/// </summary>
		bool CanEditPlannedDateOfCompletion { get; }

		/// <summary>
		/// Плановая дата окончания
		/// </summary>
		DateTime PlannedDateOfCompletion { get; set; }

		/// <summary>
		/// Можно ли менять номер
		/// </summary>
		bool CanEditNumber { get; }

		/// <summary>
		/// Номер
		/// </summary>
		string Number { get; set; }

		/// <summary>
		/// Можно ли менять характер заявки
		/// </summary>
		bool CanEditNature { get; }

		/// <summary>
		/// Характер заявки
		/// </summary>
		TicketNature Nature { get; set; }

		/// <summary>
		/// Можно ли менять расположение структурного элемента
		/// </summary>
		bool CanEditStructureItemLocation { get; }

		/// <summary>
		/// Расположение структурного элемента
		/// </summary>
		string StructureItemLocation { get; }

		/// <summary>
		/// Можно ли менять расположение объекта
		/// </summary>
		bool CanEditObjectLocation { get; }

		/// <summary>
		/// Расположение объекта
		/// </summary>
		string ObjectLocation { get; }

		/// <summary>
		/// Можно ли менять дополнительные свойства
		/// </summary>
		bool CanEditAdditionalProperties { get; }

		/// <summary>
		/// Можно ли удалять заявку
		/// </summary>
		bool CanDelete { get; }

		/// <summary>
		/// Можно ли менять приложения
		/// </summary>
		bool CanEditAttachments { get; }

		/// <summary>
		/// Ответственные пользователи
		/// </summary>
		IApiReadOnlyCollection<IBusinessProcessDisplayItem> BusinessProcessDisplayItems { get; }

		/// <summary>
		/// Обычные сообщения
		/// </summary>
		IApiReadOnlyCollection<ITicketMessage> Comments { get; }

		/// <summary>
		/// Системные сообщения
		/// </summary>
		IApiReadOnlyCollection<ITicketMessage> SystemEvents { get; }

		/// <summary>
		/// Можно ли добавить этап согласования
		/// </summary>
		bool CanAddApprovementStage { get; }

		/// <summary>
		/// Можно ли отозвать заявку
		/// </summary>
		bool CanRevoke { get; }

		/// <summary>
		/// Признак, является ли текущий пользователь не ознакомившимся с заявкой
		/// </summary>
		bool IsUnread { get; set; }

		/// <summary>
		/// Признак, является ли текущий пользователь подписчиком заявки
		/// </summary>
		bool IsSubscribedByCurrentUser { get; set; }

		/// <summary>
		/// Установить текущего пользователя-ответственного за заявку
		/// </summary>
		/// <param name="value">Текущий пользователь-ответственный за заявку</param>
		/// <param name="comment">Комментарий</param>
		void SetCurrentAccountableUser(IUser value, string comment);

		/// <summary>
		/// Задать расположение структурного объекта
		/// </summary>
		/// <param name="newStructureItemLocation">Новое расположение структурного объекта</param>
		/// <param name="comment">Комментарий</param>
		/// <param name="isNeededToResetExecutors">true - сбросить исполнителей; false - исполнителей не сбрасывать</param>
		/// <param name="isNeededToResetApprovers">true - сбросить согласующих действия; false - согласующих действия не сбрасывать</param>
		void SetStructureItemLocation(string newStructureItemLocation, string comment, bool isNeededToResetExecutors, bool isNeededToResetApprovers);

		/// <summary>
		/// Задать расположение объекта
		/// </summary>
		/// <param name="newObjectLocation">Новое расположение объекта</param>
		/// <param name="comment">Комментарий</param>
		void SetObjectLocation(string newObjectLocation, string comment);

		/// <summary>
		/// Сообщить администратору о проблеме
		/// </summary>
		/// <param name="reportMessage">Сообщение об ошибке</param>
		void ReportToAdministrator(string reportMessage);

		/// <summary>
		/// Добавить этап согласования
		/// </summary>
		void AddApprovementStage();

		/// <summary>
		/// Отозвать заявку
		/// </summary>
		/// <param name="comment">Комментарий к действию отзыва заявки</param>
		void Revoke(string comment);

		/// <summary>
		/// Определить, является ли указанный пользователь подписчиком заявки
		/// </summary>
		/// <param name="user">Пользователь, подписка которого на заявку проверяется</param>
		/// <returns>true - пользователь являлся подписчиком заявки; false - пользователь не являлся подписчиком заявки</returns>
		bool IsSubscribedByUser(IUser user);

		/// <summary>
		/// Подписать указанного пользователя на заявку
		/// </summary>
		/// <param name="user">Пользователь, которого нужно подписать на заявку</param>
		void AddSubscriber(IUser user);

		/// <summary>
		/// Отписать заявку от указанного пользователя
		/// </summary>
		/// <param name="user">Пользователь, от которого отписывается заявка</param>
		void RemoveSubscriber(IUser user);

		/// <summary>
		/// Задать не ознакомившегося с указанным пользователем
		/// </summary>
		/// <param name="user">Пользователь, которому устанавливается признак не ознакомившейся с заявкой</param>
		/// <param name="value">Признак, является ли указанный пользователь не ознакомившимся с заявкой</param>
		void SetIsUnreadFor(IUser user, bool value);

		/// <summary>
		/// Определить, является ли заявка не ознакомившейся с указанным пользователем
		/// </summary>
		/// <param name="user">Пользователь, для которого выполняется проверка</param>
		/// <returns>true - заявка являлась не ознакомившейся с указанным пользователем; false - заявка являлась ознакомившейся с указанным пользователем</returns>
		bool IsUnreadFor(IUser user);
	}
}
