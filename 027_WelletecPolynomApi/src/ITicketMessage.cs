using System;

namespace Welletec.Polynom.Api
{
	/// <summary>
	/// Сообщение заявки
	/// </summary>
	public interface ITicketMessage
		: ITicketMessagesOwner, IDeleteableApiObject
	{
		/// <summary>
		/// Можно ли менять текст сообщения
		/// </summary>
		bool CanEdit { get; }

		/// <summary>
		/// Владелец заявки
		/// </summary>
		ITicketMessagesOwner Owner { get; }

		/// <summary>
		/// Заголовок
		/// </summary>
		string Header { get; }

		/// <summary>
		/// Форматированный текст заголовка
		/// </summary>
		string HeaderStored { get; }

		/// <summary>
		/// Тело сообщения
		/// </summary>
		IRtfString Body { get; }

		/// <summary>
		/// Было ли сообщение отредактировано
		/// </summary>
		bool IsEdited { get; }

		/// <summary>
		/// Дата создания
		/// </summary>
		DateTime DateOfCreation { get; }

		/// <summary>
		/// Автор
		/// </summary>
		IUser Author { get; }

		/// <summary>
		/// Тип сообщения
		/// </summary>
		TicketMessageType MessageType { get; }
	}
}
