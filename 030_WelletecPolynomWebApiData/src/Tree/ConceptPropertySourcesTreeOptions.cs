namespace Welletec.Polynom.Web.Api.Data.Tree;

/// <summary>
/// Bit flags for the property source tree; the default shows none of the extra items.
/// </summary>
[Flags]
public enum ConceptPropertySourcesTreeOptions
{
    None = 0,

    /// <summary>
    /// Показать источники унаследованных свойств.
    /// </summary>
    ShowInheritedConceptPropertySources = 1 << 0,

    /// <summary>
    /// Учитывать вложенные свойства.
    /// </summary>
    ShowNestedContractPropertySources = 1 << 1,

    /// <summary>
    /// Свойства источников будут также отображены как свойства типа ContractPropertySource.
    /// </summary>
    AsListView = 1 << 2,

    Default = None
}
