/*
 * Holds image conversion settings, defaulting to 300 DPI and full colour output.
 */
namespace Welletec.Reports
{
    public class ImageOptions
    {
        public ImageOptions()
        {
            Dpi = 300;
            UseBlackWhiteColor = false;
        }

        public int Dpi { get; set; }
        public bool UseBlackWhiteColor { get; set; }
    }
}
