/*
 * Declares a group with a changeable name inside a definition catalog, with a settable catalog
 * link and two collections of cataloged definitions.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions;

public interface IDefinitionGroup : IBaseGroup, IAbleToHaveChangeableName, IObjectWithCalculatableRight
{
    IDefinitionGroupData Data { get; }

    IDefinitionCatalog DefinitionCatalog { get; set; }

    IModelCollection<ICatalogedDefinition> Definitions { get; }

    /// <summary>
    /// AllDefinitions has the same element type as Definitions.
    /// </summary>
    IModelCollection<ICatalogedDefinition> AllDefinitions {get;}
}
