using System;
using System.Globalization;
using Avalonia.Data.Converters;

namespace Welletec.Measurements.AUI
{
	/// <summary>Shows an element for true (opacity 1) and hides it, keeping its place, for false (opacity 0).</summary>
	internal class BoolToOpacityConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
			value is true ? 1d : 0d;

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
			throw new NotSupportedException();
	}
}
