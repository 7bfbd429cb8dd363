using System.ComponentModel;

namespace Welletec.Polynom.Api
{
	/// <summary>
	/// Столбец табличного значения свойства
	/// </summary>
	public interface ITablePropertyValueColumn
		: IApiObject, INotifyPropertyChanged, ITablePropertyValueColumnData
	{
		/// <summary>
		/// Владелец
		/// </summary>
		ITablePropertyValue OwnerValue { get; }

		/// <summary>
		/// Определение
		/// </summary>
		ITablePropertyDefinitionColumn TablePropertyDefinitionColumn { get; }
	}
}
