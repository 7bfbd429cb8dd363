using System.ComponentModel;

namespace Welletec.Polynom.Api
{
	/// <summary>
	/// Столбец таблицы
	/// </summary>
	public interface ITableColumn
		: IApiObject, INotifyPropertyChanged
	{
		/// <summary>
		/// Вид сортировки столбца таблицы
		/// </summary>
		OrderType OrderType { get; set; }

		/// <summary>
		/// Элемент, которому принадлежит источник свойств
		/// </summary>
		IContract Contract { get; }

		/// <summary>
		/// Определение или источник свойства
		/// </summary>
		IPropertyDefinition Definition { get; }

		/// <summary>
		/// Фильтр
		/// </summary>
		string Filter { get; set; }

		/// <summary>
		/// Фильтр
		/// </summary>
		IPropertyValue FilterValue { get; set; }

		/// <summary>
		/// Отображаемое имя
		/// </summary>
		string DisplayName { get; }

		/// <summary>
		/// Таблица, содержащая столбец
		/// </summary>
		ITable Table { get; }

		/// <summary>
		/// Перечень уникальных ячеек столбца таблицы
		/// </summary>
		IApiReadOnlyCollection<ITableCellValue> UniqueCellValues { get; }

		/// <summary>
		/// Есть ли фильтр для столбца
		/// </summary>
		bool IsFiltered { get; }

		/// <summary>
		/// Единица измерения
		/// </summary>
		IMeasureUnit MeasureUnit { get; }

		/// <summary>
		/// Квалификатор (определение или источник) свойства
		/// </summary>
		IPropertyQualifier PropertyQualifier { get; }

		/// <summary>
		/// Очистить фильтр
		/// </summary>
		void ClearFilter();
	}
}
