using System.ComponentModel;

namespace Welletec.Polynom.Api
{
	/// <summary>
	/// Определение столбца таблицы
	/// </summary>
	public interface ITableColumnDefinition
		: IAbleToHaveId, INotifyPropertyChanged
	{
		/// <summary>
		/// Квалификатор (определение или источник) свойства
		/// </summary>
		IPropertyQualifier PropertyQualifier { get; }

		/// <summary>
		/// Отображаемая единица измерения
		/// </summary>
		IMeasureUnit MeasureUnit { get; set; }

		/// <summary>
		/// Ширина столбца таблицы на диаграмме
		/// </summary>
		int Width { get; set; }
	}
}
