namespace Welletec.Polynom.Api
{
	/// <summary>
	/// Табличное значение свойства
	/// </summary>
	public interface ITablePropertyValue
		: IPropertyValue, ITablePropertyValueData
	{
		/// <summary>
		/// Владелец
		/// </summary>
		IPropertyOwner Owner { get; }

		/// <summary>
		/// Строки
		/// </summary>
		IApiReadOnlyCollection<ITablePropertyRow> Rows { get; }


		/// <summary>
		/// Столбцы
		/// </summary>
		IApiReadOnlyCollection<ITablePropertyValueColumn> Columns { get; }

		/// <summary>
		/// Квалификатор (определение или источник) свойства
		/// </summary>
		IPropertyQualifier Qualifier { get; }

		/// <summary>
		/// Добавить строку
		/// </summary>
		/// <returns>Вновь созданная строка</returns>
		ITablePropertyRow AddRow();
	}
}
