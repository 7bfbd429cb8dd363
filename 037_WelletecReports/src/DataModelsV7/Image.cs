using System;
using Welletec.Reports.DataModels;

namespace Welletec.Reports.DataModelsV7
{
    /// <summary>
    /// An image stored inline. The content starts as an empty array, never null.
    /// </summary>
    internal class Image : GraphicElement
    {
        public Image()
        {
            FileName = string.Empty;
            // Shares the empty array, so the content must be assigned, not written in place.
            Content = Array.Empty<byte>();
            EndPoint = new Point();
        }

        /// <summary>
        /// Конечная точка графического элемента
        /// </summary>
        public Point EndPoint { get; set; } = default!;

        /// <summary>
        /// Имя файла
        /// </summary>
        public string FileName { get; set; } = default!;

        /// <summary>
        /// Содержимое файла
        /// </summary>
        public byte[] Content { get; set; } = default!;

        /// <summary>
        /// Вертикальное выравнивание
        /// </summary>
        public VerticalAlignment VerticalAlignment { get; set; } = default!;

        /// <summary>
        /// Горизонтальное выравнивание
        /// </summary>
        public HorizontalAlignment HorizontalAlignment { get; set; } = default!;

        /// <summary>
        /// Алгоритм масштабирования
        /// </summary>
        public Stretch Stretch { get; set; } = default!;
    }
}
