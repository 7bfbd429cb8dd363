/*
 * Converts first-generation template descriptions into documents by delegating entirely to
 * V7ToV9Converter, passing the logger along.
 */
using System.Collections.Generic;

namespace Welletec.Reports;

public static class TemplatesConverter
{
    public static IReadOnlyList<Document> Convert(LoggerBase logger, IEnumerable<TemplateDescription> firstGenerationTemplates)
    {
        return DataModels.V7ToV9Converter.ConvertTemplates(logger, firstGenerationTemplates);
    }
}
