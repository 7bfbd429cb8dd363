/*
 * Declares the association between a source and a destination link, which also owns property
 * values and a read-only collection of cloned property implementations.
 */
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common;

namespace Welletec.Polynom.Wrapper.Properties
{
    public interface ILinkInstanceData : IPropertyValueOwnerData, ICustomPropertyValueOwnerData, IAbleToHaveIdData
    {
        ICoreObjectWrapperCollection<IPropertyImplementationData> ClonedPropertyImpl {get;}

        ILinkData DstLink {get; set;}

        ILinkData SrcLink {get; set;}

    }
}
