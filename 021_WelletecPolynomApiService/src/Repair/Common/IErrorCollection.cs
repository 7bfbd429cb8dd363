using System;

namespace Welletec.Polynom.Api.Service.Repair.Common
{
	/// <summary>
	/// Коллекция ошибок целостности
	/// </summary>
	public interface IErrorCollection
	{
		/// <summary>
		/// Устранение ошибок целостности
		/// </summary>
		void Repair();

		/// <summary>
		/// Количество ошибок целостности
		/// </summary>
		int Count { get; }

		/// <summary>
		/// Процент выполнения операции исправления ошибок
		/// </summary>
		int Percent { get; }

		/// <summary>
		/// Событие об устранении очередной ошибки целостности
		/// </summary>
		event Action<string> FixedError;

		/// <summary>
		/// Событие при возникновении исключения при исправлении ошибок целостности
		/// </summary>
		event Action<Exception> ExceptionThrown;
	}
}
