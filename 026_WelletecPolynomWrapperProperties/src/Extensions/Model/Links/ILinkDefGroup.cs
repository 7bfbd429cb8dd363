/*
 * Folder for link definitions. It has a parent group, holds link definitions and child groups, and
 * creates both kinds. CreateLinkDefinition takes an optional code that defaults to null.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links
{
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions;

    public interface ILinkDefGroup : IDefinitionGroup, ILinkDefGroupOwner
    {
        ILinkDefGroup ParentGroup { get; set; }

        IModelCollection<ILinkDefinition> LinkDefinitions { get; }

        ILinkDefGroup CreateLinkDefinitionCatalogNode(System.Guid id, string name);
        ILinkDefGroup CreateLinkDefinitionCatalogNode(string name);
        ILinkDefinition CreateLinkDefinition(System.Guid id, string code = null);
        ILinkDefinition CreateLinkDefinition(string code = null);
    }
}
