/*
 * Turns numeric values into display text with at most DecimalPlaces fractional digits, which
 * defaults to five. Each FormatValue overload prints the value in fixed notation and switches to
 * exponential notation when the fixed text would read as zero. It then strips trailing zeros, and
 * also a bare decimal separator. The string overload parses invariant-culture input and returns
 * that input unchanged when parsing fails. The double overload rounds the value, rather than
 * passing it through, on the zero-places path.
 */
namespace Welletec.Measurements.AUI;

using Welletec.Extensions;
using System;
using System.Globalization;

internal class Configuration
{
    public byte DecimalPlaces;

    public Configuration()
    {
        DecimalPlaces = 5;
    }

    public string FormatValue(string value, CultureInfo culture)
    {
        if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var val))
        {
            if (DecimalPlaces == 0 || val.AlmostEquals(0))
                return val.ToString("R", culture);

            var result = val.ToString($"F{DecimalPlaces}", culture);
            int lastSymbolIdx;

            // Values too small for the chosen places print as zero, e.g. 0.000001 with five places
            // gives "0.00000"; the exponential form "1.00000E-006" keeps the digit, and the
            // trimming then stops just before the 'E'.
            if (result == 0.ToString($"F{DecimalPlaces}", culture))
            {
                result = val.ToString($"E{DecimalPlaces}", culture);
                lastSymbolIdx = result.IndexOf('E') - 1;
            }
            else 
                lastSymbolIdx = result.Length - 1;

            var zerosCount = 0;

            for (var i = lastSymbolIdx; i >= 0; i--)
            {
                if (result[i] == culture.NumberFormat.NumberDecimalSeparator[0])
                {
                    zerosCount++;
                    break;
                }

                if (result[i] != '0') 
                    break;

                zerosCount++;
            }

            // Trim example: "2.00000" counts five zeros plus the separator, so Remove(1, 6) leaves
            // "2", while "1.50000" stops at the '5' and leaves "1.5".
            return result.Remove(lastSymbolIdx - zerosCount + 1, zerosCount);
        }

        return value;
    }

    public string FormatValue(double value, CultureInfo culture)
    {
        if (DecimalPlaces == 0 || value.AlmostEquals(0))
            return Math.Round(value, 0).ToString("R", culture);

        var result = value.ToString($"F{DecimalPlaces}", culture);
        int lastSymbolIdx;

        if (result == 0.ToString($"F{DecimalPlaces}", culture))
        {
            result = value.ToString($"E{DecimalPlaces}", culture);
            lastSymbolIdx = result.IndexOf('E') - 1;
        }
        else 
            lastSymbolIdx = result.Length - 1;

        var zerosCount = 0;

        for (var i = lastSymbolIdx; i >= 0; i--)
        {
            if (result[i] == culture.NumberFormat.NumberDecimalSeparator[0])
            {
                zerosCount++;
                break;
            }

            if (result[i] != '0') 
                break;
                
            zerosCount++;
        }

        return result.Remove(lastSymbolIdx - zerosCount + 1, zerosCount);
    }
}
