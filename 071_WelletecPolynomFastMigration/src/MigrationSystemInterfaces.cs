using System;
using System.Collections.Generic;

using Welletec.Polynom.FastMigration.Contracts;
using Welletec.Polynom.FastMigration.Contracts.Exceptions;
using Welletec.Polynom.FastMigration.Contracts.Xml;

namespace Welletec.Polynom.FastMigration
{
	/// <summary>
	/// Сервис для взаимодействия со скриптами миграции базы данных.
	/// </summary>
	internal interface IMigrationService
	{
		/// <summary>
		/// Метод создаёт таблицу истории применения минор-миграции, если её не существует
		/// </summary>
		void EnsureMigrationHistoryTable();

		/// <summary>
		/// Запись в таблицу об окончании минор-миграции
		/// </summary>
		/// <param name="fullNumber">Ключ минор-миграции</param>
		void ApplyMigration(string fullNumber);

		/// <summary>
		/// Получить актуальную версию БД
		/// </summary>
		/// <returns>Версия полинома</returns>
		Version GetPolynomVersion();

		/// <summary>
		/// Получить историю применения минор-миграций
		/// </summary>
		/// <returns>Список номеров минор-миграций, отсортированный по возрастанию</returns>
		IList<string> GetMigrationHistory();

		/// <summary>
		/// Проставить версию полинома
		/// </summary>
		/// <param name="newVersion">Новая версия</param>
		void SetPolynomVersion(Version newVersion);

		/// <summary>
		/// Метод возвращает информацию о полиноме и текущий номер миграции.
		/// </summary>
		/// <returns>Автогенерированный класс</returns>
		/// <exception cref="MigrationException">Отсутствие таблицы миграций или не найдены данные.</exception>
		MigrationXmlDto GetMigrationXmlInfo();

		/// <summary>
		/// Проверяет, все ли загруженные минор-миграции применены
		/// </summary>
		/// <returns>Результат проверки</returns>
		bool HasUnappliedMigrations { get; }
	}

	/// <summary>
	/// Мигратор базы данных
	/// </summary>
	public interface IMigrationSystem
	{
		/// <summary>
		/// Выполнить миграцию
		/// </summary>
		void Run();

		/// <summary>
		/// Проверяет, все ли загруженные минор-миграции применены
		/// </summary>
		/// <returns>Результат проверки</returns>
		bool HasUnappliedMigrations { get; }
	}
}
