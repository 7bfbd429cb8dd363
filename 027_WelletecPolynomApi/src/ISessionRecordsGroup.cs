namespace Welletec.Polynom.Api
{
	/// <summary>
	/// Группа записей журнала учета о работе с системой
	/// </summary>
	public interface ISessionRecordsGroup
		: ITimedRecordsGroup, IDeleteableApiObject
	{
		/// <summary>
		/// Группы записей журнала учета об обработке данных
		/// </summary>
		IApiReadOnlyCollection<ITransactionRecordsGroup> TransactionRecordsGroups { get; }

		/// <summary>
		/// Результат работы с системой
		/// </summary>
		SessionRecordsGroupResult SessionResult { get; }

		/// <summary>
		/// Пользователь
		/// </summary>
		IUser User { get; }

		/// <summary>
		/// Наименование модуля
		/// </summary>
		string ModuleName { get; }

		/// <summary>
		/// Имя машины
		/// </summary>
		string MachineName { get; }
	}
}
