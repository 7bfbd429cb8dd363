/*
 * Defines a text element that only takes up horizontal space: it has the given width and zero
 * height, keeps the strikethrough and underline flags, and produces no tagged text elements.
 */
using System.Collections.Generic;

namespace Welletec.Reports
{
    public class PaddingTextElement : TextElement
    {
        internal PaddingTextElement(Text text, double width, bool isStrikethrough, bool isUnderline)
            : base(text)
        {
            IsStrikethrough = isStrikethrough;
            IsUnderline = isUnderline;
            Size = new Size(width, 0);
        }

        public bool IsStrikethrough { get; }
        public bool IsUnderline { get; }
        public override Size Size { get; }

        public override List<TaggedTextElement> ToTaggedTextElements()
        {
            return [];
        }
    }
}
