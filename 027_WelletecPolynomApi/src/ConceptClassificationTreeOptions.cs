namespace Welletec.Polynom.Api
{
    [Flags]
    public enum ConceptClassificationTreeOptions
    {
        None = 0,
        ShowNameAndDescription = 1,
        Default = ShowNameAndDescription
    }
}
