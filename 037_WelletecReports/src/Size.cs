/*
 * Immutable pair of double width and height with tolerant comparison. Both equality forms and
 * IsEmpty compare through AlmostEquals instead of exact double equality, and Add, Subtract and the
 * operators build new values component by component.
 */
using Welletec.Extensions;

namespace Welletec.Reports;

/// <summary>
/// Размер
/// </summary>
public struct Size
{
    /// <summary>
    /// Empty is the default value (0, 0), so Size.Empty.IsEmpty is true.
    /// </summary>
    public static readonly Size Empty;

    public Size(double width, double height)
    {
        Width = width;
        Height = height;
    }

    public Size(Point pt)
    {
        Width = pt.X;
        Height = pt.Y;
    }

    public bool IsEmpty => Width.AlmostEquals(0) && Height.AlmostEquals(0);

    /// <summary>
    /// Ширина
    /// </summary>
    public double Width { get; }

    /// <summary>
    /// Высота
    /// </summary>
    public double Height { get; }

    public static explicit operator Point(Size sz)
    {
        return new Point(sz.Width, sz.Height);
    }

    /// <summary>
    /// Subtraction does no clamping: (3, 4) - (5, 1) gives (-2, 3).
    /// </summary>
    public static Size operator -(Size left, Size right)
    {
        return left.Subtract(right);
    }

    public static bool operator !=(Size left, Size right)
    {
        return !(left == right);
    }

    public static Size operator +(Size left, Size right)
    {
        return left.Add(right);
    }

    public static bool operator ==(Size left, Size right)
    {
        return left.Width.AlmostEquals(right.Width) && left.Height.AlmostEquals(right.Height);
    }

    public Size Add(Size point)
    {
        return new Size(Width + point.Width, Height + point.Height);
    }

    public override bool Equals(object obj)
    {
        if (!(obj is Size))
        {
            return false;
        }

        var test = (Size)obj;
        return test.Width.AlmostEquals(Width) && test.Height.AlmostEquals(Height);
    }

    public override int GetHashCode()
    {
        return Width.GetHashCode() ^ Height.GetHashCode();
    }

    public Size Subtract(Size sz)
    {
        return new Size(Width - sz.Width, Height - sz.Height);
    }

    public override string ToString()
    {
        // The numbers are formatted with the current culture, so in a culture that uses a decimal
        // comma, Width 1.5 and Height 2 print as {W=1,5,H=2}.
        return "{W=" + Width.ToString(System.Globalization.CultureInfo.CurrentCulture) + ",H=" + Height.ToString(System.Globalization.CultureInfo.CurrentCulture) + "}";
    }
}
