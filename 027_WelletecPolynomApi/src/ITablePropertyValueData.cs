namespace Welletec.Polynom.Api
{
	/// <summary>
	/// Данные для табличного значения свойства
	/// </summary>
	public interface ITablePropertyValueData
		: IPropertyValueData, Common.Values.Table.ITableValue
	{
		/// <summary>
		/// Значения ячеек
		/// </summary>
		Common.Values.IAbstractValue[][] Value { get; }

		/// <summary>
		/// Данные для столбцов
		/// </summary>
		ITablePropertyValueColumnData[] ColumnDatas { get; }
	}
}
