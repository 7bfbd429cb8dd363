/*
 * Base for Avalonia converters: the explicit IValueConverter methods forward to protected
 * overridable ones, and backward conversion throws unless a subclass overrides it.
 */
using System;
using System.Text;
using System.Globalization;
using Avalonia;
using Avalonia.Data.Converters;

namespace Welletec.Common.Web.Integration.AUI
{
    abstract class ConverterBase : AvaloniaObject, IValueConverter
	{
		object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return Convert(value, targetType, parameter, culture);
		}

		object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return ConvertBack(value, targetType, parameter, culture);
		}

		protected abstract object Convert(object value, Type targetType, object parameter, CultureInfo culture);

		/// <summary>
		/// One-way converters can leave this as is; the exception message names the concrete
		/// converter type.
		/// </summary>
		protected virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException(
				$"Converter '{GetType().Name}' does not support backward conversion.");
		}

		/// <summary>
		/// Returned by subclasses to report no value instead of throwing.
		/// </summary>
		protected static readonly object UnsetValue = AvaloniaProperty.UnsetValue;
    }   
    
}
