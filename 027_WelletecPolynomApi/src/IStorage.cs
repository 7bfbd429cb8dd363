using System;
using System.ComponentModel;

namespace Welletec.Polynom.Api
{
	/// <summary>
	/// Хранилище данных
	/// </summary>
	public interface IStorage
		: IAbleToHaveId, INotifyPropertyChanged
	{
		/// <summary>
		/// Версия
		/// </summary>
		string Version { get; }

		/// <summary>
		/// Дата и время создания
		/// </summary>
		DateTime DateOfCreation { get; }

		/// <summary>
		/// Библиотека, реализующая интерфейсы фабрики объектов измерений
		/// </summary>
		string ComponentLibrary { get; set; }

		/// <summary>
		/// Строка подключения к фабрике объектов измерений
		/// </summary>
		string ElementFactoryConnectionSettings { get; set; }

		/// <summary>
		/// Можно ли создавать элементы с именами, содержащими недопустимые в файловой системе последовательности символов
		/// </summary>
		CanDoEnum AllowDuplicateNames { get; set; }

		/// <summary>
		/// Можно ли создавать определения свойств с именами, содержащими недопустимые в файловой системе последовательности символов
		/// </summary>
		CanDoEnum AllowPropertyDefinitionDuplicateNames { get; set; }

		/// <summary>
		/// Автоматически создавать части физических деталей
		/// </summary>
		CanDoEnum DoAutoCreatePart { get; set; }

		/// <summary>
		/// Пересчитывать ли значения свойства вещественного типа после транзакции с сохранениями при смене единицы измерения
		/// </summary>
		bool RecalculateDoubleAfterMeasureUnitChanged { get; set; }

		/// <summary>
		/// Полное имя, или IP-адрес сервера базы данных в сети
		/// </summary>
		string Server { get; }

		/// <summary>
		/// Номер порта сервера базы данных
		/// </summary>
		int Port { get; }

		/// <summary>
		/// Имя базы данных на сервере
		/// </summary>
		string Database { get; }

		/// <summary>
		/// Тип СУБД
		/// </summary>
		string DbmsType { get; }

		/// <summary>
		/// Все обновления данных
		/// </summary>
		IApiReadOnlyCollection<IDataPatch> AllDataPatches { get; }

		/// <summary>
		/// Таблица подмен похожих символов
		/// </summary>
		ISimilarCharactersTable SimilarCharactersTable { get; }

		/// <summary>
		/// Проверить, есть ли в модели определение свойства с заданным именем
		/// </summary>
		/// <param name="name">Имя определения свойства</param>
		/// <returns>TRUE - определение свойства с заданным именем есть в модели; FALSE - определение свойства с заданным именем нет в модели</returns>
		bool IsPropertyDefinitionWithNameExists(string name);

		/// <summary>
		/// Создать обновление данных
		/// </summary>
		/// <param name="name">Имя обновления данных</param>
		/// <param name="description">Описание обновления данных</param>
		/// <param name="id">Идентификатор обновления данных</param>
		/// <returns>Обновление данных</returns>
		IDataPatch CreateDataPatch(string name, string description, Guid? id = null);

		/// <summary>
		/// Запустить задачу асинхронного пересчета прав
		/// </summary>
		/// <returns>Объект состояния последней запущенной операции асинхронного пересчета прав</returns>
		IAsyncOperation RecalculateAllRightsAsync();
	}
}
