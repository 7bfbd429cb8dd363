using Welletec.Reports.DataModels;

namespace Welletec.Reports.DataModelsV7
{
    /// <summary>
    /// A line segment from BeginPoint to EndPoint with an optional mark at each end.
    /// </summary>
    internal class Line : GraphicElement
    {
        public Line()
        {
            EndPoint = new Point();
        }

        /// <summary>
        /// Конечная точка графического элемента
        /// </summary>
        public Point EndPoint { get; set; } = default!;

        /// <summary>
        /// Точка, в которую выводится стрелка. Начала стрелки лежит за пределами отрезка.
        /// </summary>
        public LineEdge StartEdge { get; set; } = default!;

        /// <summary>
        /// Точка, в которую выводится стрелка. Конец стрелки лежит на отрезке.
        /// </summary>
        public LineEdge EndEdge { get; set; } = default!;
    }
}
