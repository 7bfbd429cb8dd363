/*
 * Avalonia converters that turn an enum value into a bool by comparing it with the enum member
 * named in the string parameter, and turn a bool back into that member. The inverted variant
 * negates the comparison. Both return the unset value when the parameter is not a string or the
 * value is not a defined enum member.
 */
using System;
using Avalonia.Data.Converters;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Reflection;
using System.Globalization;

#nullable enable
namespace Welletec.Common.Web.Integration.AUI
{
	class EnumToBoolConverter : ConverterBase
	{
		protected override object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
		{
			if (parameter is not string enumString)
			{
				return UnsetValue;
			}
			if (!Enum.IsDefined(value?.GetType(), value))
			{
				return UnsetValue;
			}
			// The parameter is parsed against the bound value's own type, so value Mode.B with
			// parameter "A" yields false.
			var enumValue = Enum.Parse(value?.GetType(), enumString);
			return enumValue.Equals(value);
		}

		protected override object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
		{
			if (parameter is not string enumString)
			{
				return UnsetValue;
			}
			// Only true converts back to the named member; false or null yields the unset value.
			if (value is not true)
			{
				return UnsetValue;
			}
			return Enum.Parse(targetType, enumString);
		}
	}

	class EnumToInvertedBoolConverter : ConverterBase
	{
		protected override object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
		{
			if (parameter is not string enumString)
			{
				return UnsetValue;
			}
			if (!Enum.IsDefined(value?.GetType(), value))
			{
				return UnsetValue;
			}
			var enumValue = Enum.Parse(value?.GetType(), enumString);
			return !enumValue.Equals(value);
		}

		protected override object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
		{
			if (parameter is not string enumString)
			{
				return UnsetValue;
			}
			// Inverted rule: only false converts back to the named member.
			if (value is not false)
			{
				return UnsetValue;
			}
			return Enum.Parse(targetType, enumString);
		}
	}
}
