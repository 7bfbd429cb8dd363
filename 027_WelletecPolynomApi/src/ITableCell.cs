using System.ComponentModel;


namespace Welletec.Polynom.Api
{
	/// <summary>
	/// Ячейка таблицы (группой ячеек является строка)
	/// </summary>
	public interface ITableCell
		: IApiObject, INotifyPropertyChanged
	{
		/// <summary>
		/// Столбец, содержащий ячейку
		/// </summary>
		ITableColumn Column { get; }

		/// <summary>
		/// Значение свойства
		/// </summary>
		IPropertyValue PropertyValue { get; }
	}
}
