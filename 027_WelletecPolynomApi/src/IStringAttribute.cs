namespace Welletec.Polynom.Api
{
	/// <summary>
	/// Строковый свойство-признак объекта измеряемых данных
	/// </summary>
	public interface IStringAttribute
		: IDeleteableApiObject
	{
		/// <summary>
		/// Значение свойства-признака
		/// </summary>
		string Value { get; }
	}
}
