using System.Collections.Generic;
using Welletec.Polynom.Common.Values;

namespace Welletec.Polynom.Api
{
	/// <summary>
	/// Множественное значение свойства
	/// </summary>
	public interface ISetPropertyValueData
		: IPropertyValueData, Common.Values.SetValue.ISetValue
	{
		/// <summary>
		/// Значения
		/// </summary>
		IList<string> Values { get; }
	}
}
