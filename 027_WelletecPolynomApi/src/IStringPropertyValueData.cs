using Welletec.Polynom.Common.Values;

namespace Welletec.Polynom.Api
{
	/// <summary>
	/// Строковое значение свойства
	/// </summary>
	public interface IStringPropertyValueData
		: IPropertyValueData, Common.Values.String.IStringValue
	{
		/// <summary>
		/// Значение
		/// </summary>
		string Value { get; }
	}
}
