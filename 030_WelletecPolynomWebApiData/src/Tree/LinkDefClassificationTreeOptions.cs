/*
 * Flags for the link definition classification tree. Default (1) sets only ShowLinkDefinitionEnds.
 */
namespace Welletec.Polynom.Web.Api.Data.Tree;

[Flags]
public enum LinkDefClassificationTreeOptions
{
    None = 0,

    ShowLinkDefinitionEnds = 1 << 0,

    ShowOnlyLinksWithCompatibilityConditions = 1 << 1,
    GenericDefinitionWithScopes = 1 << 2,

    Default = ShowLinkDefinitionEnds
}
