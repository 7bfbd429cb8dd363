namespace Welletec.Reports
{
    /// <summary>
    /// Whether a document is a template or a report.
    /// </summary>
    public enum DocumentType
    {
        Template = 0,
        Report = 1,
    }
}
