using System.ComponentModel;

namespace Welletec.Polynom.Api
{
	/// <summary>
	/// Строка таблицы
	/// </summary>
	public interface ITableRow
		: IApiObject, INotifyPropertyChanged
	{
		/// <summary>
		/// Владелец
		/// </summary>
		IPropertyOwner Owner { get; }

		/// <summary>
		/// Ячейки в строке
		/// </summary>
		IApiReadOnlyCollection<ITableCell> Cells { get; }
	}
}
