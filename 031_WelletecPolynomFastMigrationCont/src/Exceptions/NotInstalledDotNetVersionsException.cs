namespace Welletec.Polynom.FastMigration.Contracts.Exceptions
{
	/// <summary>
	/// Исключение для случая, когда версия платформы .NET не установлена на рабочей станции
	/// </summary>
	public class NotInstalledDotNetVersionsException : MigrationException
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="message">Сообщение</param>
		public NotInstalledDotNetVersionsException(string message) : base(message)
		{
		}
	}
}
