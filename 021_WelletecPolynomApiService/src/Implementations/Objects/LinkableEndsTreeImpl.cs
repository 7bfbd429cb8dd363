/*
 * Presents a linkable-ends tree to API clients as a classification tree of link definitions,
 * reusing all of the parent's reads, events and operations while reporting its own metadata. It
 * adds no members of its own, and its SetValue only defers to the parent.
 */
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Subscriptions;

using FullMdmWrapper = Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    internal class LinkableEndsTreeImpl : LinkDefClassificationTreeImpl, ILinkableEndsTreeImpl
    {
        #region .ctor
        /// <summary>
        /// Passing LinkableEndsTree metadata to the parent's metadata-taking constructor makes this
        /// object identify as a linkable-ends tree rather than a plain classification tree.
        /// </summary>
        internal LinkableEndsTreeImpl(Internal.ObjectManager objectManager, FullMdmWrapper.ILinkableEndsTree fullMdmLinkableEndsTree)
            : base(objectManager, Metadata.Meta.Meta.LinkableEndsTree, fullMdmLinkableEndsTree) 
        {
            LinkableEndsTree = fullMdmLinkableEndsTree;
        }
        #endregion

        #region ILinkableEndsTree
        public FullMdmWrapper.ILinkableEndsTree LinkableEndsTree { get; }
        #endregion

        #region override
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value)) return true;

            return false;
        }
        #endregion override
    }
}
