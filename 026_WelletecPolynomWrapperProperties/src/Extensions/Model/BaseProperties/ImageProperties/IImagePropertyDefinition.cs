/*
 * Describes a property definition that adds only a typed IImagePropertyDefinitionData Data to the
 * common definition contracts. Those cover cataloging, codification, naming and description,
 * deletion, calculated rights and completion of creation. The base list matches
 * IGuidPropertyDefinition exactly, so any code typed against those shared bases handles both
 * alike. Only the Data member's type separates the two contracts.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.ImageProperties {
    public interface IImagePropertyDefinition : Wrapper.Properties.Extensions.Model.PropertyDefinitions.IPropertyDefinition, Wrapper.Properties.Extensions.Model.Definitions.ICatalogedDefinition, Wrapper.Properties.Extensions.Model.Definitions.IDefinition, Wrapper.Common.Extensions.Model.BOSimpleProvider.ILocateableApiObject, Wrapper.Common.Extensions.Model.IAbleToHaveId, Wrapper.Common.Extensions.Model.IModelObject, Welletec.Polynom.Common.Subscriptions.ISubscriber, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember, Welletec.Polynom.Common.Subscriptions.IPublisher, Wrapper.Common.Extensions.Model.IStoreable, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, Wrapper.Common.Extensions.Model.IAbleToDie, Wrapper.Common.Extensions.Model.Codification.ICodeableApiObject, Wrapper.Common.Extensions.Model.Codification.IHavingSiblings, Wrapper.Common.Extensions.Model.StringAttributes.IStringAttributeOwner, Wrapper.Common.Extensions.Model.PersistentSubscriptions.IPersistentPublisher, Wrapper.Common.Extensions.Model.IDeleteable, Wrapper.Common.Extensions.Model.Codification.IAbsoluteCodeableApiObject, Wrapper.Common.Extensions.Model.Presentation.IAbleToHaveDescription, Wrapper.Common.Extensions.Model.Presentation.IAbleToHaveName, Wrapper.Properties.Extensions.Model.Ownership.IPropertyQualifier, Wrapper.Common.Extensions.Model.IObjectWithCalculatableRight, Wrapper.Common.Extensions.Model.IInNeedToCompleteCreate, Wrapper.Common.Extensions.Model.Catalogization.IBaseGroupMember, Wrapper.Common.Extensions.Model.Presentation.IAbleToHaveChangeableName {
        // The single member this interface adds; everything else comes from the shared definition
        // bases.
        IImagePropertyDefinitionData Data { get; }
    }
}
