namespace Welletec.Polynom.Api
{
	/// <summary>
	/// Данные для столбца табличного значения свойства
	/// </summary>
	public interface ITablePropertyValueColumnData
	{
		/// <summary>
		/// Формула
		/// </summary>
		IFormula Formula { get; set; }

		/// <summary>
		/// Единица измерения
		/// </summary>
		IMeasureUnit MeasureUnit { get; set; }

		/// <summary>
		/// Ширина
		/// </summary>
		int Width { get; set; }

		/// <summary>
		/// Переопределен ли источник свойства без формулы
		/// </summary>
		bool IsFormulaOverriddenByNull { get; set; }
	}
}
