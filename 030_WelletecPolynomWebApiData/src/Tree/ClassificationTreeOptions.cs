/*
 * Bit flags choosing what a classification tree shows and allows. Combine them with the |
 * operator.
 */
namespace Welletec.Polynom.Web.Api.Data.Tree;

[Flags]
public enum ClassificationTreeOptions
{
    None = 0,

    /// <summary>
    /// Root 
    /// </summary>
    ShowOnlyEntries = 1 << 0,

    ShowElements = 1 << 1,

    /// <summary>
    /// Value 4 (1 &lt;&lt; 2) is skipped.
    /// </summary>
    ShowDocumentCatalog = 1 << 3,

    ShowDocuments = 1 << 4,

    ShowFiles = 1 << 5,
    
    ShowOnlyDocumentCatalog = 1 << 6,

    ShowViewpointCatalog = 1 << 7,

    ShowViewpoints = 1 << 8,
    // Flags the older request models (Welletec.Polynom.Web.Api.Models.Tree) set.
    ShowRoot = 1 << 9,
    AbleToCreateObjects = 1 << 10,
    ShowCounter = 1 << 11,
    MultipleSelect = 1 << 12,

    /// <summary>
    /// Default is 2 | 8 | 128 = 138.
    /// </summary>
    Default = ShowElements | ShowDocumentCatalog | ShowViewpointCatalog
}
