/*
 * Models a rectangle page element with text, image, border, padding, marker names and optional
 * template data.
 */
using System.Collections.Generic;

namespace Welletec.Reports.DataModels
{
    internal class Rectangle : PageElement
    {
        public Rectangle()
        {
            Text = new Text();
            Image = new Image();
            TemplateData = null;
            // TemplateData stays null until a template is attached. The border is built from 1,
            // while padding starts as a default Thickness.
            BorderThickness = new Thickness(1);
            Padding = new Thickness();
            Markers = [];
        }

        public Text Text { get; set; }
        public Image Image { get; set; }
        public Thickness BorderThickness { get; set; }
        public Thickness Padding { get; set; }
        public RectangleTemplateData TemplateData { get; set; }
        /// <summary>
        /// Markers has no setter, so the one list created here can only be edited in place.
        /// </summary>
        public List<string> Markers { get; }
    }
}
