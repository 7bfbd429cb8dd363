using Welletec.Extensions;

namespace Welletec.Reports {

    /// <summary>
    /// Отступ
    /// </summary>
    public struct Thickness {

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="left">Левый отступ</param>
        /// <param name="top">Верхний отступ</param>
        /// <param name="right">Правый отступ</param>
        /// <param name="bottom">Нижний отступ</param>
        public Thickness(double left, double top, double right, double bottom) {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="leftTop">Левый и верхний отступ</param>
        /// <param name="rightBottom">Правый и нижний отступ</param>
        public Thickness(double leftTop, double rightBottom) {
            // This sets left and top to one value and right and bottom to another, not horizontal
            // and vertical pairs.
            Left = leftTop;
            Top = leftTop;
            Right = rightBottom;
            Bottom = rightBottom;
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="all">Левый, верхний, правый и нижний отступ</param>
        public Thickness(double all) {
            Left = all;
            Top = all;
            Right = all;
            Bottom = all;
        }

        /// <summary>
        /// Левый отступ
        /// </summary>
        public double Left { get; }

        /// <summary>
        /// Правый отступ
        /// </summary>
        public double Right { get; }

        /// <summary>
        /// Верхний отступ
        /// </summary>
        public double Top { get; }

        /// <summary>
        /// Нижний отступ
        /// </summary>
        public double Bottom { get; }

        /// <summary>
        /// Признак того, что все отступы равны
        /// </summary>
        public bool IsUniform {
            // Compared with AlmostEquals, so small floating-point differences still count as
            // uniform.
            get => Left.AlmostEquals(Top) && Left.AlmostEquals(Right) && Left.AlmostEquals(Bottom);
        }

        /// <summary>
        /// Пустой отступ == new Thickness(0)
        /// </summary>
        public static readonly Thickness Empty;
    }
}
