/*
 * Immutable axis-aligned rectangle for page geometry, stored as begin and end corners plus width
 * and height. Building it from two points normalizes the corners, the + operator forms the union
 * of two rectangles, and equality compares all four parts with AlmostEquals tolerance.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Welletec.Extensions;

namespace Welletec.Reports
{
  /// <summary>
  /// Элементарный прямоугольник
  /// </summary>
  public struct Rect
  {
    /// <summary>
    /// Пустой прямоугольник
    /// </summary>
    public static readonly Rect Empty = new Rect();

    /// <summary>
    /// Normalizes any two corners. For example, (5,1) and (2,4) give BeginPoint (2,1), EndPoint
    /// (5,4), width 3 and height 3, so width and height are never negative here.
    /// </summary>
    public Rect(Point beginPoint, Point endPoint)
    {
      BeginPoint = new Point(Math.Min(beginPoint.X, endPoint.X), Math.Min(beginPoint.Y, endPoint.Y));
      EndPoint = new Point(Math.Max(beginPoint.X, endPoint.X), Math.Max(beginPoint.Y, endPoint.Y));
      Width = EndPoint.X - BeginPoint.X;
      Height = EndPoint.Y - BeginPoint.Y;
    }

    /// <summary>
    /// Takes the begin corner as given with no normalization, so a negative width or height leaves
    /// EndPoint left of or above BeginPoint.
    /// </summary>
    public Rect(Point beginPoint, double width, double height)
    {
      BeginPoint = beginPoint;
      EndPoint = new Point(beginPoint.X + width, beginPoint.Y + height);
      Width = width;
      Height = height;
    }

    /// <summary>
    /// Начальная точка прямоугольника
    /// </summary>
    public Point BeginPoint { get; }

    /// <summary>
    /// Конечная точка прямоугольника
    /// </summary>
    public Point EndPoint { get; }

    /// <summary>
    /// Высота
    /// </summary>
    public double Height { get; }

    /// <summary>
    /// Флаг пустого прямоугольника
    /// </summary>
    public bool IsEmpty => this == Empty;

    /// <summary>
    /// Ширина
    /// </summary>
    public double Width { get; }

    public static bool operator !=(Rect left, Rect right)
    {
      return !(left == right);
    }

    /// <summary>
    /// All four parts are compared with tolerance. IsEmpty uses this comparison against the default
    /// rectangle, whose corners and sizes are zero.
    /// </summary>
    public static bool operator ==(Rect left, Rect right)
    {
      return left.BeginPoint == right.BeginPoint && left.EndPoint == right.EndPoint &&
             left.Width.AlmostEquals(right.Width) && left.Height.AlmostEquals(right.Height);
    }

    /// <summary>
    /// Smallest rectangle covering both. For example, (0,0)-(2,2) plus (1,3)-(4,5) gives
    /// (0,0)-(4,5).
    /// </summary>
    public static Rect operator +(Rect firstRect, Rect secondRect)
    {
      return new Rect(new Point(Math.Min(firstRect.BeginPoint.X, secondRect.BeginPoint.X), Math.Min(firstRect.BeginPoint.Y, secondRect.BeginPoint.Y)),
                      new Point(Math.Max(firstRect.EndPoint.X, secondRect.EndPoint.X), Math.Max(firstRect.EndPoint.Y, secondRect.EndPoint.Y)));
    }

    /// <summary>
    /// Сравнивает объекты
    /// </summary>
    /// <param name="obj">Объект</param>
    /// <returns></returns>
    public override bool Equals([NotNullWhen(true)] object? obj)
    {
      if (!(obj is Rect))
        return false;
      Rect target = (Rect)obj;
      return this == target;
    }

    /// <summary>
    /// Вычисляет значение, которое будет использоваться объектом 
    /// </summary>
    /// <returns>Значение</returns>
    public override int GetHashCode()
    {
      return this.BeginPoint.GetHashCode() ^ EndPoint.GetHashCode() ^
             this.Width.GetHashCode() ^ Height.GetHashCode();
    }

    /// <summary>
    /// Проверка принадлежности точки
    /// </summary>
    /// <param name="point">Проверяемая точка</param>
    /// <returns></returns>
    public bool Contains(Point point)
    {
      // Edges count as inside, so a point on the border is contained.
      return (BeginPoint.X <= point.X && EndPoint.X >= point.X) && (BeginPoint.Y <= point.Y && EndPoint.Y >= point.Y);
    }
  }
}
