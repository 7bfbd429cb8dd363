namespace Welletec.Polynom.Wrapper.Tickets
{  
	
	/// <summary>
	/// Тип определения дорожки бизнес-процесса.
	/// </summary>
	public enum LaneDefinitionType : uint
	{
		/// <summary>
		/// Тип не указан.
		/// </summary>
		None,
		/// <summary>
		/// Исполнение поручения.
		/// </summary>
		Execution,
		/// <summary>
		/// Согласование.
		/// </summary>
		Approving,
		/// <summary>
		/// Другое.
		/// </summary>
		Other
	}
	
	
	/// <summary>
	/// Права на дорожку бизнес-процесса.
	/// </summary>
	[global::System.FlagsAttribute]
	public enum LanePermissions : uint
	{
		/// <summary>
		/// Права не указаны.
		/// </summary>
		None,
		/// <summary>
		/// Редактирование начальных параметров дорожки бизнес-процесса.
		/// </summary>
		EditingInitializationProperties,
		/// <summary>
		/// Редактирование свойств дорожки бизнес-процесса.
		/// </summary>
		EditingProperties,
		/// <summary>
		/// Удаление дорожки бизнес-процесса.
		/// </summary>
		Deletion
	}
	
	
	/// <summary>
	/// Тип сообщения заявки.
	/// </summary>
	public enum TicketMessageType : uint
	{
		/// <summary>
		/// Обычное комментирование.
		/// </summary>
		None,
		/// <summary>
		/// Комментарий.
		/// </summary>
		Comment,
		/// <summary>
		/// Системное событие
		/// </summary>
		SystemEvent
	}
	
	
	/// <summary>
	/// Характер заявки.
	/// </summary>
	public enum TicketNature : uint
	{
		/// <summary>
		/// Характер не указан.
		/// </summary>
		None,
		/// <summary>
		/// Добавление.
		/// </summary>
		Addition,
		/// <summary>
		/// Изменение.
		/// </summary>
		Changing,
		/// <summary>
		/// Удаление.
		/// </summary>
		Deletion
	}
	
	
	/// <summary>
	/// Приоритет заявки.
	/// </summary>
	public enum TicketPriority : uint
	{
		/// <summary>
		/// Приоритет не указан.
		/// </summary>
		None,
		/// <summary>
		/// Низкий.
		/// </summary>
		Low,
		/// <summary>
		/// Средний.
		/// </summary>
		Medium,
		/// <summary>
		/// Высокий.
		/// </summary>
		High,
		/// <summary>
		/// Максимальный.
		/// </summary>
		Maximum
	}
	
	
	/// <summary>
	/// Состояние заявки.
	/// </summary>
	public enum TicketStatus : uint
	{
		/// <summary>
		/// Состояние не указано.
		/// </summary>
		None,
		/// <summary>
		/// Новая.
		/// </summary>
		Inactive,
		/// <summary>
		/// Отменена.
		/// </summary>
		Canceled,
		/// <summary>
		/// Активная.
		/// </summary>
		Active,
		/// <summary>
		/// Возвращена.
		/// </summary>
		Returned,
		/// <summary>
		/// Отклонена.
		/// </summary>
		Rejected,
		/// <summary>
		/// Завершена.
		/// </summary>
		Completed,
		/// <summary>
		/// Завершена с опозданием.
		/// </summary>
		CompletedWithDelay
	}
	
}
