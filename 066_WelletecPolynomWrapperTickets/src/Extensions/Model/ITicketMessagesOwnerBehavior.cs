#nullable disable
#pragma warning disable 108
#pragma warning disable 114

using AscU = Welletec.Polynom.Wrapper.Common.Extensions.Model;
using AscModelTicket = Welletec.Polynom.Wrapper.Tickets.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model
{
	/// <summary>
	/// Поведение контейнера для сообщений в поручении.
	/// </summary> 
	public interface ITicketMessagesOwnerBehavior
	{
		/// <summary>
		/// Сообщения.
		/// </summary>
		AscU.IModelCollection<AscModelTicket.ITicketMessage> Messages { get; }

		/// <summary>
		/// Метод создает сообщение.
		/// </summary>
		/// <param name="owner">
		/// Владелец.
		/// </param>
		/// <param name="body">
		/// Описание сообщения.
		/// </param>
		AscModelTicket.ITicketMessage CreateComment(AscModelTicket.ITicketMessagesOwner owner, string body);

		/// <summary>
		/// Метод создает системное сообщение.
		/// </summary>
		/// <param name="body">
		/// Описание сообщения.
		/// </param>
		/// <param name="header">
		/// Заголовок сообщения.
		/// </param>
		AscModelTicket.ITicketMessage CreateSystemEvent(string body, string header);
	}
}
