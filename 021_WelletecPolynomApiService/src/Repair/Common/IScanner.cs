using System;

namespace Welletec.Polynom.Api.Service.Repair.Common
{
	/// <summary>
	/// Интерфейс сканера целостности
	/// </summary>
	public interface IScanner
	{
		/// <summary>
		/// Запуск выполнения сканирования целостности
		/// </summary>
		/// <returns>Список ошибок целостности</returns>
		IErrorCollection Scan();

		/// <summary>
		/// Наименование сканера целостности
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Процент выполнения операции сканирования
		/// </summary>
		int Percent { get; }

		/// <summary>
		/// Событие о начале сканирования очередной операции целостности
		/// </summary>
		event Action<string> OperationStarted;

		/// <summary>
		/// Событие об обнаружении ошибки целостности
		/// </summary>
		event Action<string> ErrorFound;

		/// <summary>
		/// Событие об окончании сканирования очередной операции целостности
		/// </summary>
		event Action<string> OperationFinished;

		/// <summary>
		/// Событие о возникновении исключительной ситуации при сканировании
		/// </summary>
		event Action<Exception> ExceptionThrown;
	}
}
