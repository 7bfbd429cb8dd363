using System.Collections.Generic;
using Welletec.Reports.DataModels;

namespace Welletec.Reports.DataModelsV7
{
    /// <summary>
    /// A text block that keeps both the whole text and the lines it was split into.
    /// </summary>
    internal class TextBlock : GraphicElement
    {
        public TextBlock()
        {
            EndPoint = new Welletec.Reports.Point();
            Text = new Welletec.Reports.DataModels.Text();
            // TextLines starts empty and is filled separately from Text.
            TextLines = new List<Welletec.Reports.DataModels.Text>();
        }

        /// <summary>
        /// Конечная точка графического элемента
        /// </summary>
        public Welletec.Reports.Point EndPoint { get; set; } = default!;

        /// <summary>
        /// Межстрочный интервал
        /// </summary>
        public double LineHeight { get; set; } = default!;

        /// <summary>
        /// Текст
        /// </summary>
        public Welletec.Reports.DataModels.Text Text { get; }

        /// <summary>
        /// Строки текстового блока, полученные в результате разбиения текста
        /// </summary>
        public List<Welletec.Reports.DataModels.Text> TextLines { get; }

        /// <summary>
        /// Горизонтальное выравнивание
        /// </summary>
        public HorizontalAlignment HorizontalAlignment { get; set; } = default!;

        /// <summary>
        /// Размер левого отступа текста от границы текстового блока
        /// </summary>
        public double LeftPadding { get; set; }
    }
}
