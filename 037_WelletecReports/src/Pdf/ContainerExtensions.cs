/*
 * Extension methods on the PDF library's container that turn report data-model elements into
 * drawing calls. PageElement chooses a composer from the element's runtime type and lets it draw;
 * Image and Text skip empty content and otherwise compose into a given available size; the two
 * alignment methods map the report's alignment enums onto the library's align or extend calls and
 * return the container that later content should go into.
 */
using Welletec.Reports.DataModels;

namespace Welletec.Reports.Pdf
{
    internal static class ContainerExtensions
    {
        public static void PageElement(this global::Welletec.Pdf.IContainer container, PageElement? element)
        {
            // The null-conditional call means an element with no composer draws nothing instead of
            // throwing.
            CreateComposer(element)?.ComposeTo(container);
        }

        public static void Image(this global::Welletec.Pdf.IContainer container, Image image, Size availableSpace)
        {
            // Empty images add nothing to the container, and no composer is created for them.
            if (image.IsEmpty)
            {
                return;
            }

            ImageComposer composer = new ImageComposer(image, availableSpace);
            composer.ComposeTo(container);
        }

        public static void Text(this global::Welletec.Pdf.IContainer container, Text text, Size availableSpace)
        {
            if (text.IsEmpty)
            {
                return;
            }

            TextComposer composer = new TextComposer(text, availableSpace);
            composer.ComposeTo(container);
        }

        public static global::Welletec.Pdf.IContainer VerticalAlignment(this global::Welletec.Pdf.IContainer container, VerticalAlignment verticalAlignment)
        {
            // Stretch extends the container vertically instead of aligning it; any unlisted value
            // returns the container unchanged, so no alignment is applied.
            return verticalAlignment switch
            {
                global::Welletec.Reports.VerticalAlignment.Top => global::Welletec.Pdf.AlignmentExtensions.AlignTop(container),
                global::Welletec.Reports.VerticalAlignment.Center => global::Welletec.Pdf.AlignmentExtensions.AlignMiddle(container),
                global::Welletec.Reports.VerticalAlignment.Bottom => global::Welletec.Pdf.AlignmentExtensions.AlignBottom(container),
                global::Welletec.Reports.VerticalAlignment.Stretch => global::Welletec.Pdf.ExtendExtensions.ExtendVertical(container),
                _ => container
            };
        }

        public static global::Welletec.Pdf.IContainer HorizontalAlignment(this global::Welletec.Pdf.IContainer container, HorizontalAlignment horizontalAlignment)
        {
            return horizontalAlignment switch
            {
                global::Welletec.Reports.HorizontalAlignment.Left => global::Welletec.Pdf.AlignmentExtensions.AlignLeft(container),
                global::Welletec.Reports.HorizontalAlignment.Center => global::Welletec.Pdf.AlignmentExtensions.AlignCenter(container),
                global::Welletec.Reports.HorizontalAlignment.Right => global::Welletec.Pdf.AlignmentExtensions.AlignRight(container),
                global::Welletec.Reports.HorizontalAlignment.Stretch => global::Welletec.Pdf.ExtendExtensions.ExtendHorizontal(container),
                _ => container
            };
        }

        /// <summary>
        /// The first matching arm wins. An Image, any other unlisted type, or a null element falls
        /// to the discard arm and yields null, which PageElement turns into a no-op.
        /// </summary>
        private static IComposer? CreateComposer(PageElement element)
        {
            return element switch
            {
                Table table => new TableComposer(table),
                Rectangle rectangle => new RectangleComposer(rectangle),
                Line line => new LineComposer(line),
                OutputArea outputArea => new OutputAreaComposer(outputArea),
                _ => null
            };
        }
    }
}
