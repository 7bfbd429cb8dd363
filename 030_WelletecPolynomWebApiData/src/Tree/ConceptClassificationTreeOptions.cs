/*
 * Flags for the concept classification tree. Default shows the name and description only.
 */
namespace Welletec.Polynom.Web.Api.Data.Tree;

[Flags]
public enum ConceptClassificationTreeOptions
{
    None=0,

    ShowNameAndDescription = 1<<0,
    ShowConcepts = 1<<1,

    Default = ShowNameAndDescription
}
