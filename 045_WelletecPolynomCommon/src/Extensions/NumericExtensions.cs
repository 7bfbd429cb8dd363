using System.Collections.Generic;

namespace Welletec.Polynom.Common.Extensions;

/// <summary>
///     Расширения для числовых типов.
/// </summary>
public static class NumericExtensions
{
    /// <summary>
    ///     Проверка, что число равно степени двойки.
    /// </summary>
    /// <param name="value">Число.</param>
    public static bool IsPowerOf2(this int value)
    {
        // Zero is excluded explicitly, since 0 & -1 is 0.
        return value != 0 && (value & (value - 1)) == 0;
    }

    /// <summary>
    ///     Возвращает максимальную степень двойку, на которую оканчивается число.
    /// </summary>
    public static int MaxPowerOf2(this int n)
    {
        // Two's complement keeps only the lowest set bit. For example, 12 gives 4 and 0 gives 0.
        return n & -n;
    }

    /// <summary>
    ///     Разложение параметра value на слагаемые из степеней двойки.
    /// </summary>
    public static IEnumerable<int> GetPowersOf2(int value)
    {
        // Yields each bit, lowest first, as 0 or 1. For example, 6 gives 0,1,1. Zero and negative
        // values yield nothing.
        for (var v = value; v > 0; v >>= 1)
        {
            yield return v & 1;
        }
    }

    /// <summary>
    ///     Разложение value на слагаемые из степеней двойки.
    /// </summary>
    public static List<int> PowersOf2(this int value)
    {
        return new List<int>(GetPowersOf2(value));
    }

    /// <summary>
    ///     Возведение числа в степень двойки.
    /// </summary>
    /// <param name="n">Показатель степени.</param>
    /// <returns>2^n.</returns>
    public static int Power2(int n)
    {
        // C# masks the shift count to 5 bits, so n = 32 gives 1.
        return 1 << n;
    }

    /// <summary>
    ///     Разбить цельночисленый тип на слагаемые - Флаги объекта.
    /// </summary>
    public static List<int> Flags(this int value)
    {
        // Maps each set bit position back to its value. For example, 6 gives [2, 4].
        var vals = new List<int>(GetPowersOf2(value));
        var flags = new List<int>();
        // ReSharper disable once ForCanBeConvertedToForeach
        for (var i = 0; i < vals.Count; i++)
        {
            if (vals[i] != 0)
                flags.Add(Power2(i));
        }

        return flags;
    }

    /// <summary>
    ///     Проверяет, присутствует ли флаг в значении.
    /// </summary>
    public static bool HasFlag(this int value, int flag)
    {
        // A zero flag is always reported as present.
        return (value & flag) == flag;
    }
}
