namespace Welletec
{
	/// <summary>
	/// Предоставляет данные об изменении статуса защиты.
	/// </summary>
	public class ProtectStatusChangedEventArgs
	{
		/// <summary>
		/// Internal, so only this assembly creates these arguments. The status is fixed at
		/// construction.
		/// </summary>
		internal ProtectStatusChangedEventArgs(ProtectStatus status)
		{
			Status = status;
		}

		/// <summary>
		/// Возвращает статус защиты.
		/// </summary>
		public ProtectStatus Status { get; }
	}
}
