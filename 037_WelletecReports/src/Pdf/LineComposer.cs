/*
 * Draws a report line into a PDF container as two layers: the straight stroke from BeginPoint to
 * EndPoint, and a second layer holding the start and end decorations. ComposeEdges builds a strip
 * that starts at the begin point and is rotated to the line's angle. ComposeEdge then draws the
 * shape for each end from its LineEdge value, taking arrow point sets from GetPoints.
 */
using System;
using System.Linq;
using Welletec.Pdf;

namespace Welletec.Reports.Pdf
{
    /// <summary>
    /// Линия
    /// </summary>
    internal class LineComposer : IComposer
    {
        /// <summary>
        /// Линия
        /// </summary>
        private readonly Line _Line;

        /// <summary>
        /// Толщина линии
        /// </summary>
        private readonly float _Thickness;


        public LineComposer(Line line)
        {
            // A null line is rejected here, so every later method reads _Line without further
            // checks.
            _Line = line ?? throw new ArgumentNullException(nameof(line));
            // The thickness is converted once and reused by the line path and by every arrow
            // outline in ComposeEdge.
            _Thickness = Helpers.MillimetersToThickness(_Line.Thickness);
        }


        public void ComposeTo(IContainer container)
        {
            container.Layers(layers =>
            {
                layers.PrimaryLayer()
                      .Path((float)_Line.BeginPoint.X, (float)_Line.BeginPoint.Y)
                      .LineTo((float)_Line.EndPoint.X, (float)_Line.EndPoint.Y)
                      .StrokeThickness(_Thickness);

                // The end decorations get their own layer, so they are positioned from the
                // container origin independently of the path in the primary layer.
                ComposeEdges(layers.Layer());
            });
        }

        /// <summary>
        /// Отрисовывает края линии
        /// </summary>
        /// <param name="container">Контейнер</param>
        private void ComposeEdges(IContainer container)
        {
            var lineRect = _Line.Bounds;

            var dx = _Line.EndPoint.X - _Line.BeginPoint.X;
            // Atan2 gives the direction from begin to end in radians across all four quadrants;
            // begin (0,0) and end (10,10) give about 0.785 rad, which the next line turns into 45
            // degrees.
            var angleInRads = Math.Atan2(_Line.EndPoint.Y - _Line.BeginPoint.Y, dx);

            var angleInDegrees = (float)(180 / Math.PI * angleInRads);
            // Length is the diagonal of the line's bounding rectangle, so bounds 30 wide and 40
            // high give 50. The end edge below is padded left by this same length.
            var length = (float)Math.Sqrt(lineRect.Height * lineRect.Height + lineRect.Width * lineRect.Width);

            // The strip starts at the begin point and is rotated by the line's angle, so both edge
            // shapes are laid out in a frame aligned with the line. The start edge is turned a
            // further 180 degrees to face the other way.
            container.PaddingLeft((float)_Line.BeginPoint.X)
                     .PaddingTop((float)_Line.BeginPoint.Y)
                     .Rotate(angleInDegrees)
                     .Width(length)
                     .Layers(layers =>
            {
                //Рисование первого конца линии
                ComposeEdge(layers.PrimaryLayer().Rotate(180), _Line.StartEdge);

                //Рисование вторго конца линии
                ComposeEdge(layers.Layer().PaddingLeft(length), _Line.EndEdge);
            });
        }

        /// <summary>
        /// Отрисовывает конец линии
        /// </summary>
        /// <param name="container">Контейнер</param>
        /// <param name="edge">Тип конца линии</param>
        private void ComposeEdge(IContainer container, LineEdge edge)
        {
            // Arrow kinds draw a path through a point set, and Dot draws a circle of fixed radius.
            // Any other value leaves the container empty.
            switch (edge)
            {
                case LineEdge.Arrow:
                case LineEdge.FilledArrow:
                case LineEdge.RectangularArrow:
                    {
                        var points = GetPoints(edge);
                        container.Layers(layers =>
                        {
                            layers.PrimaryLayer()
                                  .Path()
                                  .DrawLines(points.ToList())
                                  .StrokeThickness(_Thickness);

                            // A plain Arrow stops after the stroked outline. FilledArrow and
                            // RectangularArrow add a second path over the same points, with no
                            // stroke thickness set.
                            if (edge == LineEdge.Arrow)
                                return;

                            layers.Layer()
                                  .Path()
                                  .DrawLines(points.ToList());
                        });
                        break;
                    }

                case LineEdge.Dot:
                    container.Circle(LineEdgeParameters.DotRadiusInMillimeters);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Возвращает точки прорисовки конца линии
        /// </summary>
        /// <param name="edge">Тип конца линии</param>
        /// <returns>Точки прорисовки конца линии</returns>
        private System.Drawing.PointF[] GetPoints(LineEdge edge) =>
            edge switch
            {
                LineEdge.Arrow => LineEdgeParameters.Arrow,
                LineEdge.FilledArrow => LineEdgeParameters.Arrow,
                LineEdge.RectangularArrow => LineEdgeParameters.RectangularArrow,
                _ => Array.Empty<System.Drawing.PointF>()
            };
    }
}
