using System;
using System.Diagnostics.CodeAnalysis;

namespace Welletec.Reports;

/// <summary>
/// Преобразование величин.
/// </summary>
public static class Convert
{
    /// <summary>
    /// Pixels per millimetre at 96 pixels per inch: 96 / 25.4.
    /// </summary>
    private static readonly double _PixelsInMillimeter = 3.7795275590551185;

    /// <summary>
    /// Преобразование размера с миллиметрового в пиксельный вид.
    /// </summary>
    /// <param name="size">Размер, миллиметры.</param>
    /// <returns>Размер, пиксели.</returns>
    public static Size MillimetersToPixels(this Size size)
    {
        return new Size(
            MillimetersToPixels(size.Width),
            MillimetersToPixels(size.Height));
    }

    /// <summary>
    /// Преобразование отступов с миллиметрового в пиксельный вид.
    /// </summary>
    /// <param name="thickness">Толщина, миллиметры.</param>
    /// <returns>Толщина, пиксели.</returns>
    public static Thickness MillimetersToPixels(Thickness thickness)
    {
        return new Thickness(
            MillimetersToPixels(thickness.Left),
            MillimetersToPixels(thickness.Top),
            MillimetersToPixels(thickness.Right),
            MillimetersToPixels(thickness.Bottom));
    }

    /// <summary>
    /// Преобразование размера с миллиметрового в пиксельный вид с заданной точностью.
    /// </summary>
    /// <param name="size">Размер, миллиметры.</param>
    /// <param name="digits">Точность.</param>
    /// <returns>Размер, пиксели.</returns>
    public static Size MillimetersToPixels(this Size size, int digits)
    {
        return new Size(
            MillimetersToPixels(size.Width, digits),
            MillimetersToPixels(size.Height, digits));
    }

    /// <summary>
    /// Преобразование координаты с миллиметрового в пиксельный вид.
    /// </summary>
    /// <param name="point">Координата, миллиметры.</param>
    /// <returns>Координата, пиксели.</returns>
    public static Point MillimetersToPixels(Point point)
    {
        return new Point(
            MillimetersToPixels(point.X),
            MillimetersToPixels(point.Y));
    }

    /// <summary>
    /// Преобразование размера с пиксельного в миллиметровый вид.
    /// </summary>
    /// <param name="size">Размер, пиксели.</param>
    /// <returns>Размер, миллиметры.</returns>
    public static Size PixelsToMillimeters(this Size size)
    {
        return new Size(
            PixelsToMillimeters(size.Width),
            PixelsToMillimeters(size.Height));
    }

    /// <summary>
    /// Преобразование отступов с пиксельного в миллиметровый вид.
    /// </summary>
    /// <param name="thickness">Толщина, пиксели.</param>
    /// <returns>Толщина, миллиметры.</returns>
    public static Thickness PixelsToMillimeters(Thickness thickness)
    {
        return new Thickness(
            PixelsToMillimeters(thickness.Left),
            PixelsToMillimeters(thickness.Top),
            PixelsToMillimeters(thickness.Right),
            PixelsToMillimeters(thickness.Bottom));
    }

    /// <summary>
    /// Преобразование размера с пиксельного в миллиметровый вид.
    /// </summary>
    /// <param name="size">Размер, пиксели.</param>
    /// <returns>Размер, миллиметры.</returns>
    public static double PixelsToMillimeters(this double size)
    {
        // Rounded to two decimals: 100 px gives 26.46 mm.
        return Math.Round(size / _PixelsInMillimeter, 2);
    }

    /// <summary>
    /// Преобразование размера с миллиметрового в пиксельный вид.
    /// </summary>
    /// <param name="size">Размер, миллиметры.</param>
    /// <returns>Размер, пиксели.</returns>
    public static double MillimetersToPixels(double size)
    {
        // Rounded to whole pixels: 10 mm gives 37.795..., which becomes 38, so a round trip back
        // to millimetres gives 10.05, not 10.
        return Math.Round(size * _PixelsInMillimeter);
    }

    /// <summary>
    /// Преобразование размера с миллиметрового в пиксельный вид с заданной точностью.
    /// </summary>
    /// <param name="size">Размер, миллиметры.</param>
    /// <param name="digits">Точность.</param>
    /// <returns>Размер, пиксели.</returns>
    public static double MillimetersToPixels(double size, int digits)
    {
        // digits must be between 0 and 15 or Math.Round throws; with 10 mm and digits 2, the
        // result is 37.8.
        return Math.Round(size * _PixelsInMillimeter, digits);
    }
}
