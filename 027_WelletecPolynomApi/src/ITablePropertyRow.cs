namespace Welletec.Polynom.Api
{
	/// <summary>
	/// Строка табличного свойства
	/// </summary>
	public interface ITablePropertyRow : IPropertyOwner, IDeleteableApiObject
	{
		/// <summary>
		/// Владелец
		/// </summary>
		IPropertyOwner Owner { get; }

		/// <summary>
		/// Значение свойства - владелец
		/// </summary>
		ITablePropertyValue OwningValue { get; }

		/// <summary>
		/// Позиция
		/// </summary>
		int Position { get; set; }
	}
}
