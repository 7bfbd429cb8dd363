using System;

namespace Welletec.Reports.DataModels
{
    /// <summary>
    /// Represents an <see cref="Image"/>.
    /// Изображения хранятся в файлах.
    /// Данные об изображении об имени файла, его пути и типе.
    /// </summary>
    internal class Image : PageElement
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Image"/> class.
        /// </summary>
        public Image()
        {
            // The image is found through FileId and FileName, not held inline.
            FileName = string.Empty;
            Parameters = new ImageParameters();
        }

        /// <summary>
        /// Gets/sets file name.
        /// </summary>
        public string FileName { get; set; } = default!;

        /// <summary>
        /// Gets/sets file Id.
        /// </summary> 
        public Guid FileId { get; set; } = default!;

        /// <summary>
        /// Gets/sets image parameters.
        /// </summary>
        public ImageParameters Parameters { get; set; } = default!;
    }
}
