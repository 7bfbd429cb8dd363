namespace Welletec.Reports
{
    /// <summary>
    /// Тип наконечника на краю линии
    /// </summary>
    public enum LineEdge
    {
        /// <summary>
        /// Стрелка отсутствует.
        /// </summary>
        None = 0,

        /// <summary>
        /// Стрелка в виде V.
        /// </summary>
        Arrow = 1,

        /// <summary>
        /// Закрашенный наконечник.
        /// </summary>
        FilledArrow = 2,

        /// <summary>
        /// Закрашенный прямоугольник.
        /// </summary>
        RectangularArrow = 3,

        /// <summary>
        /// Закрашенная точка.
        /// </summary>
        Dot = 4
    }
}
