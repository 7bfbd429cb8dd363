namespace Welletec.Polynom.Api
{
    [Flags]
    public enum ClassificationItemCopyingOptions
    {
        None = 0,
        RealizedContracts = 1 << 0,
        PropertyValues = 1 << 1,
        Documents = 1 << 2,
        Links = 1 << 3,
        Files = 1 << 4,
        ViewpointElements = 1 << 5,
        ElementViewpoints = 1 << 6,
        UniqueName = 1 << 7,
        RestrictedLists = 1 << 8,
        ElementViewpointsAsCopies = 1 << 9
    }
}
