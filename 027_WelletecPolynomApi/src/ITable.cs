using System.ComponentModel;

namespace Welletec.Polynom.Api
{
	/// <summary>
	/// Таблица
	/// </summary>
	public interface ITable
		: IApiObject, INotifyPropertyChanged
	{
		/// <summary>
		/// Область действия ограничений столбцов таблицы
		/// </summary>
		IPropertyOwnerScope ConstraintScope { get; set; }

		/// <summary>
		/// Столбцы таблицы
		/// </summary>
		IApiReadOnlyCollection<ITableColumn> Columns { get; }

		/// <summary>
		/// Строки таблицы
		/// </summary>
		IApiReadOnlyCollection<ITableRow> Rows { get; }

		/// <summary>
		/// Количество строк в таблице
		/// </summary>
		int RowsCount { get; }

		/// <summary>
		/// Квалификаторы (определения или источники) свойств столбцов таблицы по умолчанию
		/// </summary>
		IApiReadOnlyCollection<IPropertyQualifier> DefaultColumnsPropertyQualifiers { get; }

		/// <summary>
		/// Применить условия фильтрации
		/// </summary>
		void ApplyFilters();

		/// <summary>
		/// Применить порядок сортировки
		/// </summary>
		void ApplySorting();

		/// <summary>
		/// Сбросить условия фильтрации
		/// </summary>
		void ResetFilters();

		/// <summary>
		/// Обновить (запустить процесс обновления)
		/// </summary>
		IAsyncOperation UpdateAsync();
	}
}
