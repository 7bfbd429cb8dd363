/*
 * Declares a definition that sits in a catalog, with a settable owning group and a more specific
 * data type that hides the base Data.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions;

public interface ICatalogedDefinition : IDefinition, ILocateableApiObject
{
    new ICatalogedDefinitionData Data { get; }

    IDefinitionGroup OwnerGroup { get; set; }
}
