#nullable disable
#pragma warning disable 108
#pragma warning disable 114

using System;
using PC = Welletec.Polynom.Common;
using AscSC = Welletec.Polynom.Common.Subscriptions;
using AscU = Welletec.Polynom.Wrapper.Common.Extensions.Model;
using AscSM = Welletec.Polynom.Wrapper.Security.Extensions.Model;
using AscModelTicket = Welletec.Polynom.Wrapper.Tickets.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model
{
	/// <summary>
	/// Сообщение в поручении.
	/// </summary>
	public interface ITicketMessage : ITicketMessagesOwner, AscU.IModelObject, AscSC.ISubscriber, AscSC.ISubscriptionMember, AscSC.IPublisher, AscU.IStoreable, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, AscU.IAbleToDie, AscU.IDeleteable
	{
		/// <summary>
		/// Данные по сообщению в поручении.
		/// </summary>
		ITicketMessageData Data { get; }

		/// <summary>
		/// Контейнер сообщений.
		/// </summary>
		AscModelTicket.ITicketMessagesOwner Owner { get; }

		/// <summary>
		/// Дата создания сообщения.
		/// </summary>
		DateTime DateOfCreation { get; }

		/// <summary>
		/// Признак того, что сообщение было отредактировано.
		/// </summary>
		bool IsEdited { get; }

		/// <summary>
		/// Заголовок сообщения.
		/// </summary>
		string Header { get; }

		/// <summary>
		/// Заголовок сообщения, выводимый в карточке поручения.
		/// </summary>
		string HeaderStored { get; }

		/// <summary>
		/// Тело сообщения.
		/// </summary>
		string Body { get; set; }

		/// <summary>
		/// Автор сообщения.
		/// В случае системного сообщения авотором считается ответственный за выполнением.
		/// </summary>
		AscSM.IUser Author { get; }

		/// <summary>
		/// Подтверждено ли то, что объект редактируем?
		/// </summary>
		/// <remarks>
		/// Под редактированием в данном контексте подразумевается любое изменение: изменение, удаление.
		/// </remarks>
		bool CanEdit { get; }

		/// <summary>
		/// Тип сообщения.
		/// </summary>
		global::Welletec.Polynom.Wrapper.Tickets.TicketMessageType MessageType { get; }
	}
}
