#nullable disable
#pragma warning disable 108
#pragma warning disable 114

using PC = Welletec.Polynom.Common;
using AscSC = Welletec.Polynom.Common.Subscriptions;
using AscU = Welletec.Polynom.Wrapper.Common.Extensions.Model;
using AscModelTicket = Welletec.Polynom.Wrapper.Tickets.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model
{
	/// <summary>
	/// Контейнер для сообщений в поручении.
	/// </summary>
	public interface ITicketMessagesOwner : AscU.IModelObject, AscSC.ISubscriber, AscSC.ISubscriptionMember, AscSC.IPublisher, AscU.IStoreable, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, AscU.IAbleToDie
	{
		/// <summary>
		/// Данные по контейнеру сообщений в поручении.
		/// </summary>
		ITicketMessagesOwnerData Data { get; }

		/// <summary>
		/// Сообщения.
		/// </summary>
		AscU.IModelCollection<AscModelTicket.ITicketMessage> Messages { get; }

		/// <summary>
		/// Поручение, в карточке которого выводится сообщение.
		/// </summary>
		AscModelTicket.ITicket OwnerTicket { get; }

		/// <summary>
		/// Создает сообщение.
		/// </summary>
		/// <param name="body">
		/// Тело сообщения.
		/// </param>
		AscModelTicket.ITicketMessage CreateComment(string body);

		/// <summary>
		/// Можно ли добавлять сообещение?
		/// </summary>
		bool CanComment { get; }
	}
}
