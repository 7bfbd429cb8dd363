using Welletec.Polynom.Common.Values;

namespace Welletec.Polynom.Api
{
	/// <summary>
	/// Строковое значение свойства
	/// </summary>
	public interface IStringPropertyValueData
		: IPropertyValueData
	{
		/// <summary>
		/// Значение
		/// </summary>
		string Value { get; }
	}
}
