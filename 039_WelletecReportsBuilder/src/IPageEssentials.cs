/*
 * Declares the read-write properties common to page records: the same fields
 * EssentialsReaderWriter stores for both page and banned page entries.
 */
using System;

namespace Welletec.Reports.Builder
{
    internal interface IPageEssentials
    {
        string Id { get; set; }

        bool IsOperational { get; set; }

        string MainObjectId { get; set; }

        string MainObjectName { get; set; }

        Guid TemplateId { get; set; }

        string TemplateName { get; set; }

        string PageNumber { get; set; }

        string PageThroughNumber { get; set; }

        string ChangesListId { get; set; }
    }
}
