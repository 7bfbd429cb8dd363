/*
 * Catalog of link definitions. It is a definition catalog that also owns link definition groups,
 * and it creates groups with or without a caller-given Guid.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links
{
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions;

    public interface ILinkDefCatalog : IDefinitionCatalog, ILinkDefGroupOwner
    {
        ILinkDefCatalogData Data { get; }

        ILinkDefGroup CreateLinkDefinitionCatalogNode(string name);
        ILinkDefGroup CreateLinkDefinitionCatalogNode(System.Guid id, string name);
    }
}
