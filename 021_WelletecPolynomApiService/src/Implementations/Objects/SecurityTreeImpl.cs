/*
 * Adapts a wrapped security tree to the service's indexed object model. It passes the SecurityTree
 * metadata descriptor and the wrapped instance to TreeImpl, and keeps a typed reference to that
 * instance.
 */
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

internal class SecurityTreeImpl : TreeImpl, ISecurityTreeImpl
{
    internal SecurityTreeImpl(ObjectManager objectManager, ISecurityTree fullMdmSecurityTree)
        : base(objectManager, Metadata.Meta.Meta.SecurityTree, fullMdmSecurityTree)
    {
        SecurityTree = fullMdmSecurityTree;
    }

    public ISecurityTree SecurityTree { get; }

    /// <summary>
    /// Adds no writable properties of its own, so a write succeeds only when the base accepts the
    /// index; otherwise it returns false.
    /// </summary>
    protected override bool SetValue(byte index, object value)
    {
        if (base.SetValue(index, value)) return true;

        return false;
    }
}
