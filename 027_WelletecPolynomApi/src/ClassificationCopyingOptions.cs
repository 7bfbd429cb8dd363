namespace Welletec.Polynom.Api
{
    [Flags]
    public enum ClassificationCopyingOptions
    {
        None = 0x0,
        Elements = 0x1,
        Documents = 0x2,
        Structure = 0x4,
        AppointedConcepts = 0x8,
        GroupDocuments = 0x10,
        OwnProperties = 0x20,
        DocumentCatalog = 0x40,
        ViewpointCatalog = 0x80,
        ClassId = 0x100
    }
}
