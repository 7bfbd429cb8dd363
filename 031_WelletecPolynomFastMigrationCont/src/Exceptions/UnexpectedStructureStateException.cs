namespace Welletec.Polynom.FastMigration.Contracts.Exceptions
{
	/// <summary>
	/// Исключение, возникающее, когда состояние структуры хранилища не соответствует ожидаемому по сборке
	/// </summary>
	public class UnexpectedStructureStateException : MigrationException
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="message">Сообщение</param>
		public UnexpectedStructureStateException(string message) : base(message)
		{
		}
	}
}
