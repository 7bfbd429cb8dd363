/*
 * Declares an item with location and id that exposes a read-only collection of links, the reverse
 * of ILinkData.LinkedItem.
 */
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common;

namespace Welletec.Polynom.Wrapper.Properties
{
    public interface ILinkableData : ILocationableObjectData, IAbleToHaveIdData
    {
        ICoreObjectWrapperCollection<ILinkData> Links {get;}
    }
}
