using System;

namespace Welletec.Pdf;

/// <summary>
/// Thrown when a PDF file's structure (cross-reference tables, trailer, objects) cannot be read.
/// </summary>
public class PdfDocumentStructureException : Exception
{
    public PdfDocumentStructureException(string message)
        : base(message)
    {
    }

    public PdfDocumentStructureException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
