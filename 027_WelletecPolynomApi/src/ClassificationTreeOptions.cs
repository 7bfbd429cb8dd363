namespace Welletec.Polynom.Api
{
    [Flags]
    public enum ClassificationTreeOptions
    {
        None = 0,
        ShowOnlyEntries = 1,
        ShowElements = 2,
        ShowDocumentCatalog = 8,
        ShowDocuments = 16,
        ShowFiles = 32,
        ShowOnlyDocumentCatalog = 64,
        ShowViewpointCatalog = 128,
        ShowViewpoints = 256,
        Default = ShowElements | ShowDocumentCatalog | ShowViewpointCatalog
    }
}
