/*
 * Holds text formatting: rotation angle, color, font, style flags, alignment, margin, line height
 * and wrapping. The copy constructor takes these from another instance field by field.
 */
using System;

namespace Welletec.Reports.DataModels
{
    internal class TextParameters
    {
        public TextParameters()
        {
            FontName = string.Empty;
            // Wrapping starts on. The numbers and the other flags start at zero or false.
            WrapText = true;
        }

        public TextParameters(TextParameters other)
        {
            // A null source throws ArgumentNullException before any field is copied.
            ArgumentNullException.ThrowIfNull(other);

            Angle = other.Angle;
            Color = other.Color;
            // string.Intern throws on null, so a source whose FontName was set to null fails here
            // with the copy only partly done.
            FontName = string.Intern(other.FontName); // чтобы меньше весил объект
            FontSize = other.FontSize;
            IsBold = other.IsBold;
            IsItalic = other.IsItalic;
            IsStrikethrough = other.IsStrikethrough;
            IsUnderline = other.IsUnderline;
            HorizontalAlignment = other.HorizontalAlignment;
            VerticalAlignment = other.VerticalAlignment;
            Margin = other.Margin;
            LineHeight = other.LineHeight;
            WrapText = other.WrapText;
        }

        public double Angle { get; set; }
        public uint Color { get; set; }
        public string FontName { get; set; }
        public double FontSize { get; set; }
        public bool IsBold { get; set; }
        public bool IsItalic { get; set; }
        public bool IsStrikethrough { get; set; }
        public bool IsUnderline { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }
        public Thickness Margin { get; set; }
        public double LineHeight { get; set; }
        public bool WrapText { get; set; }
    }
}
