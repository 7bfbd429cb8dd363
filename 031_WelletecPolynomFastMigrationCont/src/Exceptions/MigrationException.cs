using System;

namespace Welletec.Polynom.FastMigration.Contracts.Exceptions
{
	/// <summary>
	/// Исключение, возникающее при работе с миграциями
	/// </summary>
	public class MigrationException : Exception
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="message">Сообщение</param>
		public MigrationException(string message) : base(message)
		{
		}
	}
}
