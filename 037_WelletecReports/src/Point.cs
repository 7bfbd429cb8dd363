using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Welletec.Extensions;

namespace Welletec.Reports
{
  public struct Point
  {
    /// <summary>
    /// Пустая точка
    /// </summary>
    public static readonly Point Empty = new Point();

    public Point(double x, double y)
    {
      X = x;
      Y = y;
    }

    public Point(Size sz)
    {
      X = sz.Width;
      Y = sz.Height;
    }

    public Point(Point point)
    {
      X = point.X;
      Y = point.Y;
    }

    /// <summary>
    /// Equality and emptiness use an approximate comparison. Because of that, GetHashCode can
    /// differ for points that compare equal, so they are unreliable as hash keys.
    /// </summary>
    public bool IsEmpty => X.AlmostEquals(0) && Y.AlmostEquals(0);

    public double X { get; }

    public double Y { get; }

    public static explicit operator Size(Point p)
    {
      return new Size(p.X, p.Y);
    }

    public static Point operator -(Point firstPoint, Point secondPoint)
    {
      return firstPoint.Subtract(secondPoint);
    }

    public static bool operator !=(Point left, Point right)
    {
      return !(left == right);
    }

    public static Point operator +(Point firstPoint, Point secondPoint)
    {
      return firstPoint.Add(secondPoint);
    }

    public static bool operator ==(Point left, Point right)
    {
      return left.X.AlmostEquals(right.X) && left.Y.AlmostEquals(right.Y);
    }

    /// <summary>
    /// Складывает две точки
    /// </summary>
    /// <param name="point">точка</param>
    /// <returns></returns>
    public Point Add(Point point)
    {
      return new Point(this.X + point.X, this.Y + point.Y);
    }

    /// <summary>
    /// Сравнивает объекты
    /// </summary>
    /// <param name="obj">Объект</param>
    /// <returns></returns>
    public override bool Equals([NotNullWhen(true)] object? obj)
    {
      if (!(obj is Point))
        return false;
      Point target = (Point)obj;
      return target.X.AlmostEquals(this.X) && target.Y.AlmostEquals(this.Y);
    }

    /// <summary>
    /// Вычисляет значение, которое будет использоваться объектом 
    /// </summary>
    /// <returns>Значение</returns>
    public override int GetHashCode()
    {
      return this.X.GetHashCode() ^ this.Y.GetHashCode();
    }

    /// <summary>
    /// Корректирует позицию на указанную величину вдоль осей X и Y.
    /// </summary>
    /// <param name="dx">Смещение по оси X, в точках</param>
    /// <param name="dy">Смещение по оси Y, в точках</param>
    /// <returns></returns>
    public Point Offset(double dx, double dy)
    {
      return new Point(X + dx, Y + dy);
    }

    /// <summary>
    /// Корректирует позицию на указанную величину вдоль осей X и Y.
    /// </summary>
    /// <param name="point">Сдвиг по обоих осям</param>
    /// <returns></returns>
    public Point Offset(Point point)
    {
      return Offset(point.X, point.Y);
    }

    /// <summary>
    /// Вычитает координаты указанной точки из координат этой точки
    /// </summary>
    /// <param name="point">точка</param>
    /// <returns></returns>
    public Point Subtract(Point point)
    {
      return new Point(this.X - point.X, this.Y - point.Y);
    }

    /// <summary>
    /// Получает строку, представляющую этот объект
    /// </summary>
    /// <returns>Строка</returns>
    public override string ToString()
    {
      // The output depends on the current culture, so it is for display only and should not be
      // parsed back.
      return "{X=" + this.X.ToString(CultureInfo.CurrentCulture) + ",Y=" + this.Y.ToString(CultureInfo.CurrentCulture) + "}";
    }
  }
}
