extern alias Measurements;

using System.Globalization;

namespace Welletec.Calculator
{
	/// <summary>
	/// The calculator UnitVM evaluates its conversion expressions with: the measurements library's own
	/// formula calculator, its result read back as a boxed double.
	/// </summary>
	public class Calculator
	{
		public object Evaluate(string expression)
		{
			return double.Parse(new Measurements::Welletec.Calculator().Calculate(expression), CultureInfo.InvariantCulture);
		}
	}
}
