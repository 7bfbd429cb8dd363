/*
 * Renders a report Document to PDF or to page images. Both public PDF overloads check their
 * target, build the library document through the private ToPdf, which composes the pages and sets
 * image quality, and then save it. Each report page becomes one PDF page sized in millimetres,
 * with each element drawn in its own layer.
 */
using Welletec.Pdf;
using Welletec.Reports.DataModels;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Welletec.Reports.Pdf
{
    internal static class PdfBuilder
    {
        public static void ToPdf(this Document document, string file)
        {
            // A null or empty path is rejected before any composition starts.
            if (string.IsNullOrEmpty(file))
                throw new ArgumentNullException(nameof(file));

            ToPdf(document).SaveTo(file);
        }

        public static void ToPdf(this Document document, Stream stream)
        {
            if (stream is null)
                throw new ArgumentNullException(nameof(stream));

            ToPdf(document).SaveTo(stream);
        }

        private static Welletec.Pdf.PdfDocument ToPdf(Document document)
        {
            if (document is null)
                throw new ArgumentNullException(nameof(document));

            Welletec.Pdf.PdfDocument pdfDocument = Welletec.Pdf.PdfDocument.Create(container =>
            {
                ComposeDocument(container, document);
            });
            PdfDocumentSettings documentSettings = pdfDocument.GetSettings();
            // These image settings are applied only here; ToImages does not set them.
            documentSettings.ImageCompressionQuality = ImageCompressionQuality.BestQuality;
            documentSettings.ImageRasterDpi = 300;
            return pdfDocument;
        }

        public static IReadOnlyList<byte[]> ToImages(this Document report)
        {
            IPdfDocument document = Welletec.Pdf.PdfDocument.Create(container => ComposeDocument(container, report));
            // ToList materialises the converted images into a list before returning.
            return document.ConvertToImages().ToList();
        }

        private static void ComposeDocument(IDocumentContainer pdfDocument, Document report)
        {
            foreach (var reportPage in report.Pages)
            {
                pdfDocument.Page(pdfPage =>
                {
                    ComposePage(pdfPage, reportPage);
                });
            }
        }

        private static void ComposePage(PageDescriptor pdfPage, Page reportPage)
        {
            // Page sizes and element coordinates are stored in millimetres.
            pdfPage.Size((float)reportPage.Width, (float)reportPage.Height, Unit.Millimetre);

            pdfPage.Content().Layers(layers =>
            {
                // The primary layer gets the full page size, so the layered content spans the
                // whole page whatever elements are added.
                layers.PrimaryLayer().Width((float)reportPage.Width, Unit.Millimetre).Height((float)reportPage.Height, Unit.Millimetre);

                // Elements become layers in the order of the Elements list; ZOrder is not
                // consulted here.
                foreach (var element in reportPage.Elements)
                {
                    layers.Layer().PageElement(element);
                }
            });
        }
    }
}
