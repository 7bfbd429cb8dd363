/*
 * Formats the upper and lower deviations of a tolerance, either as tagged upper/lower parts or as
 * plain text with ';' between them. Both formatters pick a case from the signs and magnitudes of
 * the two values. When both values are non-zero and their magnitudes differ, they call
 * LineupDoubles, which pads the shorter fractional part with zeros. Globals supplies the fallback
 * culture used when no provider is given.
 */
using System.Globalization;
using Welletec.Extensions;

namespace Welletec.ComplexValues;

internal static class Globals
{
	/// <summary>
	/// Captured once, from the culture of whichever thread first touches this class. Later changes
	/// to the thread culture do not affect it.
	/// </summary>
	public static readonly CultureInfo DefaultToStringCulture = System.Threading.Thread.CurrentThread.CurrentCulture;

	/// <summary>
	/// Идентификатор единицы измерения мм
	/// </summary>
	public static readonly string MmUnitId = "VEEA77B1085DB4264864B6B831A881933";
}

internal static class DeviationsFormatter
{
	public static string FormatTagged(double es, double ei, IFormatProvider formatProvider)
	{
		if (formatProvider == null)
			formatProvider = Globals.DefaultToStringCulture;
		// Both values near zero give an empty string.
		if (!es.AlmostEquals(0) || !ei.AlmostEquals(0))
		{
			// Equal magnitudes with the same sign print both values. Opposite signs collapse to a
			// single "±" value, for example es 0.1 and ei -0.1 give "±0.1".
			if (Math.Abs(es).AlmostEquals(Math.Abs(ei)))
			{
				if (es > 0 && ei > 0)
					return $"<!upper>+{es.ToString(formatProvider)}</upper><!lower>+{ei.ToString(formatProvider)}</lower>";
				if (es < 0 && ei < 0)
					return $"<!upper>{es.ToString(formatProvider)}</upper><!lower>{ei.ToString(formatProvider)}</lower>";
				if (es > 0)
					return "±" + es.ToString(formatProvider);
				else
					return "±" + ei.ToString(formatProvider);
			}
			else if (!es.AlmostEquals(0) && !ei.AlmostEquals(0))
			{
				// Both parts get aligned digits here, and a positive value gets an explicit '+'.
				var numbers = LineupDoubles(es, ei, formatProvider);
				return $"<!upper>{(es > 0 ? "+" : string.Empty)}{numbers.Item1}</upper><!lower>{(ei > 0 ? "+" : string.Empty)}{numbers.Item2}</lower>";
			}
			else if (!es.AlmostEquals(0))
			{
				if (es > 0)
					return "<!upper>+" + es.ToString(formatProvider) + "</upper>";
				else
					return "<!upper>" + es.ToString(formatProvider) + "</upper>";
			}
			else if (!ei.AlmostEquals(0))
			{
				if (ei > 0)
					return "<!lower>+" + ei.ToString(formatProvider) + "</lower>";
				else
					return "<!lower>" + ei.ToString(formatProvider) + "</lower>";
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Follows the same cases as FormatTagged, but uses ';' between the two values instead of upper
	/// and lower tags.
	/// </summary>
	public static string FormatSimple(double es, double ei, IFormatProvider formatProvider)
	{
		if (formatProvider == null)
			formatProvider = Globals.DefaultToStringCulture;
		if (!es.AlmostEquals(0) || !ei.AlmostEquals(0))
		{
			if (Math.Abs(es).AlmostEquals(Math.Abs(ei)))
			{
				if (es > 0 && ei > 0)
					return "+" + es.ToString(formatProvider) + ";+" + ei.ToString(formatProvider);
				else if (es < 0 && ei < 0)
					return es.ToString(formatProvider) + ";" + ei.ToString(formatProvider);
				else if (es > 0)
					return "±" + es.ToString(formatProvider);
				else
					return "±" + ei.ToString(formatProvider);
			}
			else if (!es.AlmostEquals(0) && !ei.AlmostEquals(0))
			{
				var numbers = LineupDoubles(es, ei, formatProvider);
				return $"{(es > 0 ? "+" : string.Empty)}{numbers.Item1};{(ei > 0 ? "+" : string.Empty)}{numbers.Item2}";
			}
			else if (!es.AlmostEquals(0))
			{
				if (es > 0)
					return "+" + es.ToString(formatProvider);
				else
					return es.ToString(formatProvider);
			}
			else if (!ei.AlmostEquals(0))
			{
				if (ei > 0)
					return "+" + ei.ToString(formatProvider);
				else
					return ei.ToString(formatProvider);
			}
		}
		return string.Empty;
	}

	public static Tuple<string, string> LineupDoubles(double value1, double value2, IFormatProvider formatProvider)
	{
		if (formatProvider == null)
			formatProvider = Globals.DefaultToStringCulture;
		// The decimal separator is taken from the default culture, not from formatProvider.
		string str1 = value1.ToLongString(formatProvider);
		string str2 = value2.ToLongString(formatProvider);
		string separator = Globals.DefaultToStringCulture.NumberFormat.NumberDecimalSeparator;
		int indexOfSeparator1 = str1.IndexOf(separator, StringComparison.Ordinal);
		int indexOfSeparator2 = str2.IndexOf(separator, StringComparison.Ordinal);
		var sb1 = new System.Text.StringBuilder(str1);
		var sb2 = new System.Text.StringBuilder(str2);
		// When neither string has a fractional part, both are returned unchanged.
		if (indexOfSeparator1 == -1 && indexOfSeparator2 == -1)
			return new Tuple<string, string>(str1, str2);
		// A string without a separator gets one appended, and its index is set to the new length.
		// That makes its fractional part empty.
		if (indexOfSeparator1 == -1)
		{
			sb1.Append(separator);
			indexOfSeparator1 = sb1.Length;
		}
		if (indexOfSeparator2 == -1)
		{
			sb2.Append(separator);
			indexOfSeparator2 = sb2.Length;
		}
		string afterSeparator1 = sb1.Length != indexOfSeparator1 ? sb1.ToString().Substring(indexOfSeparator1 + 1) : string.Empty;
		string afterSeparator2 = sb2.Length != indexOfSeparator2 ? sb2.ToString().Substring(indexOfSeparator2 + 1) : string.Empty;
		if (afterSeparator1.Length == afterSeparator2.Length)
			return new Tuple<string, string>(str1, str2);
		// Zeros are added to the shorter fraction until both fractions have the same length. For
		// example, with '.' as the separator, 0.1 and -0.25 have fractions of 1 and 2 digits, so
		// the first value becomes "0.10".
		int delta = Math.Abs(afterSeparator1.Length - afterSeparator2.Length);
		if (afterSeparator1.Length > afterSeparator2.Length)
		{
			while (delta > 0)
			{
				sb2.Append('0');
				delta--;
			}
		}
		else
		{
			while (delta > 0)
			{
				sb1.Append(0);
				delta--;
			}
		}

		return new Tuple<string, string>(sb1.ToString(), sb2.ToString());
	}
}
