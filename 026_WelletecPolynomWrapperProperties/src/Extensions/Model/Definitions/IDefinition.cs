/*
 * Declares the base definition, exposing its data record through Data. It is locatable, codeable,
 * nameable and describable, has siblings and string attributes, publishes persistently and can be
 * deleted. ICatalogedDefinition hides this Data with a more specific type.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.PersistentSubscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.StringAttributes;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions;

public interface IDefinition : ILocateableApiObject, ICodeableApiObject, IHavingSiblings, IStringAttributeOwner, IPersistentPublisher, IDeleteable, IAbsoluteCodeableApiObject, IAbleToHaveDescription, IAbleToHaveName
{
    IDefinitionData Data { get; }
}
