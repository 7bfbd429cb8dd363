namespace Welletec.Polynom.Api
{
	/// <summary>
	/// Элемент простого определения свойства строки
	/// </summary>
	public interface ISimpleRowPropertyDefinitionItem
		: IRowPropertyDefinitionItem
	{
		/// <summary>
		/// Значение
		/// </summary>
		string Value { get; set; }
	}
}
