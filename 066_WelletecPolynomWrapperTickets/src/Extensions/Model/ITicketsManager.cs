#nullable disable
#pragma warning disable 108
#pragma warning disable 114

using PC = Welletec.Polynom.Common;
using AscSC = Welletec.Polynom.Common.Subscriptions;
using AscSM = Welletec.Polynom.Wrapper.Security.Extensions.Model;
using AscU = Welletec.Polynom.Wrapper.Common.Extensions.Model;
using AscP = Welletec.Polynom.Wrapper.Properties.Extensions.Model;
using AscModelTicket = Welletec.Polynom.Wrapper.Tickets.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model
{
	/// <summary>
	/// Менеджер поручений.
	/// </summary>
	public interface ITicketsManager : AscU.Numerators.INumeratorOwner, AscU.IModelObject, AscSC.ISubscriber, AscSC.ISubscriptionMember, AscSC.IPublisher, AscU.IStoreable, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, AscU.IAbleToDie
	{
		/// <summary>
		/// Данные менеджера поручений.
		/// </summary>
		ITicketsManagerData Data { get; }

		/// <summary>
		/// Все поручения.
		/// </summary>
		AscU.IModelCollection<AscModelTicket.ITicket> AllTickets { get; }

		/// <summary>
		/// Поручения, где я так или иначе участвую.
		/// </summary>
		AscU.IModelCollection<AscModelTicket.ITicket> MyRelatedTickets { get; }

		/// <summary>
		/// Поручения, где я так или иначе участвую, но которые не требуют моих действий.
		/// </summary>
		AscU.IModelCollection<AscModelTicket.ITicket> MyInactiveTickets { get; }

		/// <summary>
		/// Поручения, инициированные мной и ждущие ответа.
		/// </summary>
		AscU.IModelCollection<AscModelTicket.ITicket> MyOutgoingTickets { get; }

		/// <summary>
		/// Поручения, созданные мной, которые завершены.
		/// </summary>
		AscU.IModelCollection<AscModelTicket.ITicket> MyFinishedTickets { get; }

		/// <summary>
		/// Поручения, требующие от меня действий.
		/// </summary>
		AscU.IModelCollection<AscModelTicket.ITicket> MyIncomingTickets { get; }

		/// <summary>
		/// Поручения, требующие согласования/подписания.
		/// </summary>
		AscU.IModelCollection<AscModelTicket.ITicket> MyProcessedTickets { get; }

		/// <summary>
		/// Имеет ли права текущий пользователь на взаимодействие с поручениями как администратор?
		/// </summary>
		bool CanCurrentUserEditTicketsAsAdministrator { get; }

		/// <summary>
		/// Является ли текущий пользователь администратором поручений?
		/// </summary>
		bool IsCurrentUserTicketsAdministrator { get; }

		/// <summary>
		/// Папка "Все поручения".
		/// </summary>
		AscModelTicket.Categories.ITicketsCategory AllTicketsCategory { get; }

		/// <summary>
		/// Папка "Мои поручения, где я так или иначе участвую".
		/// </summary>
		AscModelTicket.Categories.ITicketsCategory MyRelatedTicketsCategory { get; }

		/// <summary>
		/// Папка "Мои поручения, где я так или иначе участвую, но которые не требуют моих действий".
		/// </summary>
		AscModelTicket.Categories.ITicketsCategory MyInactiveTicketsCategory { get; }

		/// <summary>
		/// Папка "Исходящие поручения, инициированные мной и ждущие ответа".
		/// </summary>
		AscModelTicket.Categories.ITicketsCategory MyOutgoingTicketsCategory { get; }

		/// <summary>
		/// Папка "Мои поручения, созданные мной, которые завершены".
		/// </summary>
		AscModelTicket.Categories.ITicketsCategory MyFinishedTicketsCategory { get; }

		/// <summary>
		/// Папка "Входящие поручения, требующие от меня действий".
		/// </summary>
		AscModelTicket.Categories.ITicketsCategory MyIncomingTicketsCategory { get; }

		/// <summary>
		/// Папка "Мои поручения, требующие согласования/подписания".
		/// </summary>
		AscModelTicket.Categories.ITicketsCategory MyProcessedTicketsCategory { get; }

		/// <summary>
		/// Создает поручение.
		/// </summary>
		/// <param name="structureItemLocation">
		/// Местоположение поручения в структуре.
		/// </param>
		AscModelTicket.ITicket CreateTicket(string structureItemLocation);

		/// <summary>
		/// Метод возвращает информацию об ответственных на ответственных за выполнением поручения по указанному объекту в структуре.
		/// </summary>
		/// <param name="structureItem">
		/// Объект в структуре.
		/// </param>
		AscModelTicket.TicketContexts.StructureItemBasedBusinessProcess.ITicketStructureItemContextStorage GetAccountableUsersSettingsFor(AscP.StandardReferences.IStructureItem structureItem);

		/// <summary>
		/// Метод возвращает журнал поручений.
		/// </summary>
		/// <param name="sourceObject">
		/// Объект классификатора объектов.
		/// </param>
		AscModelTicket.TicketsLogs.ITicketsLog GetTicketsLog(AscP.Catalogization.IClassificationItem sourceObject);

		/// <summary>
		/// Создает сообщение для поручения.
		/// </summary>
		/// <param name="ticketMessagesOwner">
		/// Владелец сообщения.
		/// </param>
		/// <param name="messageType">
		/// Тип сообщения.
		/// </param>
		/// <param name="body">
		/// Текст сообщения.
		/// </param>
		/// <param name="header">
		/// Заголовок сообщения.
		/// </param>
		/// <param name="dateOfCreation">
		/// Дата создания сообщения.
		/// </param>
		/// <param name="isEdited">
		/// Было ли сообщение отредактировано?
		/// </param>
		/// <param name="author">
		/// Автор сообщения.
		/// </param>
		AscModelTicket.ITicketMessage CreateTicketMessage(AscModelTicket.ITicketMessagesOwner ticketMessagesOwner, global::Welletec.Polynom.Wrapper.Tickets.TicketMessageType messageType, string body, string header, System.DateTime dateOfCreation, bool isEdited, AscSM.IUser author);

		/// <summary>
		/// Объект, создающий объекты для восстановления из данных.
		/// </summary>
		AscModelTicket.ITicketMigrationManager TicketMigrationManager { get; }
	}
}
