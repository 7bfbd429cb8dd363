namespace Welletec.Reports
{
    /// <summary>
    /// Whether a document is a template or a report.
    /// </summary>
    public enum DocumentType
    {
        Template = 0,
        Report = 1,
        // Other names of a template (what the builder fills): its pages, rectangles and table
        // cells carry template data.
        Templated = Template,
        Company = Template,
        Verification = Template,
        Static = 2,
        Document = 3,
        E2 = 4,
    }
}
