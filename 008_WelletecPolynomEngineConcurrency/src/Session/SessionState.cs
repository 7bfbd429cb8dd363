namespace Welletec.Polynom.Engine.Concurrency.Session
{
	/// <summary>
	/// Состояние сессии.
	/// </summary>
	public enum SessionState
	{
		/// <summary>
		/// Активная сессия.
		/// </summary>
		Active,

		/// <summary>
		/// Сессия закрыта. Должна быть удалена
		/// </summary>
		Disconnected,

		Faulted,
		// Members the application server's callers use.
		Deleting,
		ConnectionChanging,
		Locked,
		WaitForSynchronization
	}

	/// <summary>
	/// Аргументы события сигнализирующего об изменении состояния сессии.
	/// </summary>
	public class SessionStateChangeEventArgs
	{
		/// <summary>
		/// Конструктор.
		/// </summary>
		public SessionStateChangeEventArgs(SessionState oldState, 
		                                   SessionState newState)
		{
			// The old and new states may be equal; nothing here checks that they differ.
			OldState = oldState;
			NewState = newState;
		}

		/// <summary>
		/// Предыдущее состояние сессии.
		/// </summary>
		public SessionState OldState { get; }

		/// <summary>
		/// Новое состояние сессии.
		/// </summary>
		public SessionState NewState { get; }
	}
}
