using System.ComponentModel;


namespace Welletec.Polynom.Api
{
	/// <summary>
	/// Значение для диалога фильтрации по ячейке
	/// </summary>
	public interface ITableCellValue
		: IApiObject, INotifyPropertyChanged
	{
		/// <summary>
		/// Определение или источник свойства
		/// </summary>
		IPropertyDefinition PropertyDefinition { get; }

		/// <summary>
		/// Значение свойства
		/// </summary>
		IPropertyValue PropertyValue { get; }
	}
}
