/*
 * Declares a property value assigned directly to one owner: it exposes its data record, its owner
 * and its property definition, and supports deletion, including deletion with a preparing step.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership
{
    public interface IDirectPropValue : IModelObject,
                                        IAssignedPropValue,
                                        IDeleteable,
                                        IDeleteableWithPreparing
    {
        IDirectPropValueData Data { get; }

        IPropertyValueOwner DirectOwner { get; set; }

        Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions.IPropertyDefinition PropDef { get; set; }
    }
}
