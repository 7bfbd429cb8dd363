namespace Welletec.Polynom.Api
{
    [Flags]
    public enum ConceptPropertySourcesTreeOptions
    {
        None = 0,
        ShowInheritedConceptPropertySources = 1,
        ShowNestedContractPropertySources = 2,
        AsListView = 4,
        Default = None
    }
}
