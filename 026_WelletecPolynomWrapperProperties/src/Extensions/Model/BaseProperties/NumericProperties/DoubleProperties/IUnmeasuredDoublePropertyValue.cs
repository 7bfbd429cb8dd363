/*
 * Declares a double value without a measure unit: a format type, a hash, a value, a minimum and a
 * maximum, with no tolerance fields.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.NumericProperties.DoubleProperties
{
	public interface IUnmeasuredDoublePropertyValue : IModelObject
	{
		IUnmeasuredDoublePropertyValueData Data { get; }
		Wrapper.Common.PropValueDoubleFormat FormatType { get; set; }
		int Hash { get; set; }
		double Value { get; set; }
		double MinValue { get; set; }
		double MaxValue { get; set; }
	}
}
