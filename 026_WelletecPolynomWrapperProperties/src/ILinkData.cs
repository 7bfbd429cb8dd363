/*
 * Declares a link that attaches a linkable item through a link definition end and relates to other
 * links in two directions. SrcLink and DstLink each pair a collection of links with Ensure, Get
 * and Remove methods, and both return ILinkInstanceData, whose own SrcLink and DstLink properties
 * hold the two linked ends.
 */
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common;

namespace Welletec.Polynom.Wrapper.Properties
{
    public interface ILinkData : IOwnerScopeData, ICoreObject
    {
        ICoreObjectWrapperCollection<ILinkData> DstLink {get;}

        ILinkInstanceData EnsureRoleDstLink(ILinkData obj);
        ILinkInstanceData GetRoleDstLink(ILinkData obj);
        bool RemoveRoleDstLink(ILinkData obj);

        /// <summary>
        /// LinkDefEnd and LinkedItem are settable, matching the Links collections on
        /// ILinkDefinitionEndData and ILinkableData.
        /// </summary>
        ILinkDefinitionEndData LinkDefEnd {get; set;}

        ILinkableData LinkedItem {get; set;}

        ICoreObjectWrapperCollection<ILinkInstanceData> LinkInstanceData_DstLink {get;}

        ICoreObjectWrapperCollection<ILinkInstanceData> LinkInstanceData_SrcLink {get;}

        ICoreObjectWrapperCollection<ILinkData> SrcLink {get;}

        ILinkInstanceData EnsureRoleSrcLink(ILinkData obj);
        ILinkInstanceData GetRoleSrcLink(ILinkData obj);
        bool RemoveRoleSrcLink(ILinkData obj);
    }
}
