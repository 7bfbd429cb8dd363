using System.ComponentModel;

namespace Welletec.Polynom.Api
{
	/// <summary>
	/// Настройки таблиц
	/// </summary>
	public interface ITableSettings
		: IApiObject, INotifyPropertyChanged
	{
		/// <summary>
		/// Определения столбцов таблицы
		/// </summary>
		IApiReadOnlyCollection<ITableColumnDefinition> TableColumnDefinitions { get; }

		/// <summary>
		/// Создать определение столбца таблицы
		/// </summary>
		/// <param name="propertyQualifier">Квалификатор (определение или источник) свойства</param>
		/// <returns>Определение столбца таблицы</returns>
		ITableColumnDefinition CreateTableColumnDefinition(IPropertyQualifier propertyQualifier);

		/// <summary>
		/// Удалить определение столбца таблицы
		/// </summary>
		/// <param name="tableColumnDefinition">Определение столбца таблицы</param>
		void DeleteTableColumnDefinition(ITableColumnDefinition tableColumnDefinition);

		/// <summary>
		/// Удалить определение столбца таблицы
		/// </summary>
		/// <param name="propertyQualifier">Квалификатор (определение или источник) свойства</param>
		void DeleteTableColumnDefinition(IPropertyQualifier propertyQualifier);

		/// <summary>
		/// Возможоно ли удаление определения столбца таблицы
		/// </summary>
		/// <param name="tableColumnDefinition">Определение столбца таблицы</param>
		/// <returns>true - удаление определения столбца таблицы возможно; false - удаление определения столбца таблицы невозможно</returns>
		bool CanDeleteTableColumnDefinition(ITableColumnDefinition tableColumnDefinition);

		/// <summary>
		/// Возможоно ли удаление определения столбца таблицы
		/// </summary>
		/// <param name="propertyQualifier">Квалификатор (определение или источник) свойства</param>
		/// <returns>true - удаление определения столбца таблицы возможно; false - удаление определения столбца таблицы невозможно</returns>
		bool CanDeleteTableColumnDefinition(IPropertyQualifier propertyQualifier);

		/// <summary>
		/// Получить позицию определения столбца таблицы
		/// </summary>
		/// <param name="tableColumnDefinition">Определение столбца таблицы</param>
		/// <returns>Позиция определения столбца таблицы</returns>
		int GetColumnPosition(ITableColumnDefinition tableColumnDefinition);

		/// <summary>
		/// Задать новую позицию определения столбца таблицы
		/// </summary>
		/// <param name="tableColumnDefinition">Определение столбца таблицы</param>
		/// <param name="newPosition">Новая позиция определения столбца таблицы</param>
		void SetColumnPosition(ITableColumnDefinition tableColumnDefinition, int newPosition);

		/// <summary>
		/// Получить позицию определения столбца таблицы
		/// </summary>
		/// <param name="propertyQualifier">Квалификатор (определение или источник) свойства</param>
		/// <returns>Позиция определения столбца таблицы</returns>
		int GetColumnPosition(IPropertyQualifier propertyQualifier);

		/// <summary>
		/// Задать новую позицию определения столбца таблицы
		/// </summary>
		/// <param name="propertyQualifier">Квалификатор (определение или источник) свойства</param>
		/// <param name="newPosition">Новая позиция определения столбца таблицы</param>
		void SetColumnPosition(IPropertyQualifier propertyQualifier, int newPosition);
	}
}
