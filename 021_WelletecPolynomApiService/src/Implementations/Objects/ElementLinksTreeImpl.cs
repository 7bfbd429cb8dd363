/*
 * Wraps an element links tree from the wrapped model as an API object, handing the object manager
 * and the tree's metadata descriptor to the TreeImpl base. The value read and write overrides and
 * the property-change override only defer to the base, so every index and notification for this
 * type is handled there.
 */
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Tools;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

#region Object
internal partial class ElementLinksTreeImpl : TreeImpl, IElementLinksTreeImpl
{
    #region Static
    #endregion

    #region Construction/Destruction
    internal ElementLinksTreeImpl(ObjectManager objectManager, IElementLinksTree fullMdmElementLinksTree) : base(
        objectManager, Meta.ElementLinksTree, fullMdmElementLinksTree)
    {
        ElementLinksTree = fullMdmElementLinksTree;
    }
    #endregion

    #region Properties
    /// <summary>
    /// Keeps the wrapped tree typed as IElementLinksTree, so code in this class can reach its
    /// specific members without casting.
    /// </summary>
    public IElementLinksTree ElementLinksTree { get; }
    #endregion

    #region Methods
    #endregion
}
#endregion

#region Interface
#endregion

#region Impl
#endregion

#region Metadata
#endregion Metadata


#region Active members
#region Object
internal partial class ElementLinksTreeImpl
{
    #region ExecuteOperation
    /// <summary>
    /// Returns the base result directly; false means the index is not a member of this type or its
    /// ancestors.
    /// </summary>
    protected override bool GetValue(byte index, out object value)
    {
        if (base.GetValue(index, out value))
        {
            return true;
        }

        return false;
    }

    protected override bool SetValue(byte index, object value)
    {
        if (base.SetValue(index, value))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Nothing is queued here beyond what the base already enqueues for inherited members.
    /// </summary>
    protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
    {
        base.ProcessPropertyChangedEvent(publisher, propertyName);
    }
    #endregion
}
#endregion

#region Interface
#endregion

#region Impl
#endregion

#region Metadata
#endregion Metadata
#endregion Active members
