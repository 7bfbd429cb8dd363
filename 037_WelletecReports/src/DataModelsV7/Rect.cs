/*
 * Rectangle graphic element that adds an end point to the inherited begin point and holds a text
 * object inside; the constructor creates both, so neither starts null and Text, having no setter,
 * is edited in place.
 */
using System.Linq.Expressions;
using System.Reflection.Metadata;
using Welletec.Reports.DataModels;

namespace Welletec.Reports.DataModelsV7
{
    internal class Rect : GraphicElement
    {
        public Rect()
        {
            EndPoint = new Point();
            Text = new Welletec.Reports.DataModels.Text();
        }

        public Point EndPoint { get; set; } = default!;

        /// <summary>
        /// Текст, находящийся в прямоугольнике
        /// </summary>
        public Welletec.Reports.DataModels.Text Text { get; }
    }
}
