/*
 * Declares the link between a property owner and a property qualifier, with an optional link
 * instance and clone tracking, where each implementation refers to its origin and lists its
 * clones.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership
{
    public interface IPropertyImplementation : IModelObject, IDeleteable
    {
        IPropertyImplementationData Data { get; }

        IModelCollection<IPropertyImplementation> ClonedImpls { get; }

        ILinkInstance LinkInstance { get; set; }

        IPropertyImplementation OriginImpl { get; set; }

        IPropertyQualifier PropertyQualifier { get; set; }

        IPropertyOwner PropOwnerImpl { get; set; }

        /// <summary>
        /// Takes the cloned implementation as the target of the linked value copy.
        /// </summary>
        void CloneLinkedPropertyValue(IPropertyImplementation clonedPropertyImplementation);
    }
}
