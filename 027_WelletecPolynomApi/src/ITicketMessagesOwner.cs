namespace Welletec.Polynom.Api
{
	/// <summary>
	/// Владелец заявки
	/// </summary>
	public interface ITicketMessagesOwner
		: IApiObject
	{
		/// <summary>
		/// Можно ли оставлять комментарии
		/// </summary>
		bool CanComment { get; }

		/// <summary>
		/// Сообщения
		/// </summary>
		IApiReadOnlyCollection<ITicketMessage> Messages { get; }

		/// <summary>
		/// Заявка
		/// </summary>
		ITicket OwnerTicket { get; }

		/// <summary>
		/// Создать комментарий
		/// </summary>
		/// <param name="body">Форматированный текст сообщения</param>
		/// <returns>Созданный комментарий</returns>
		ITicketMessage CreateComment(string body);
	}
}
