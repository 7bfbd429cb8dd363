/*
 * Exposes a classification tree of link definitions to API clients and adds two readable
 * properties, ShowMultiplicities and Options, on top of the base tree behaviour. Reads are matched
 * by byte member index against metadata after the base has had its turn. Property-change
 * notifications for the same two properties are queued as metadata events. No operations or
 * writable properties are added.
 */
using System.Linq;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Subscriptions;

using FullMdmWrapper = Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    internal class LinkDefClassificationTreeImpl : TreeImpl, ILinkDefClassificationTreeImpl
    {
        #region .ctor
        /// <summary>
        /// This constructor takes the metadata from the caller, so a derived tree can present its
        /// own type while reusing the handling here. The other constructor fixes it to the
        /// classification tree's metadata.
        /// </summary>
        internal LinkDefClassificationTreeImpl(Internal.ObjectManager objectManager, Metadata.Metas.ApiObjectMeta apiObjectMeta, FullMdmWrapper.ILinkDefClassificationTree fullMdmLinkDefClassificationTree) 
            : base(objectManager, apiObjectMeta, fullMdmLinkDefClassificationTree)
        {
            LinkDefClassificationTree = fullMdmLinkDefClassificationTree;
        }

        internal LinkDefClassificationTreeImpl(Internal.ObjectManager objectManager, FullMdmWrapper.ILinkDefClassificationTree fullMdmLinkDefClassificationTree)
            : base(objectManager, Metadata.Meta.Meta.LinkDefClassificationTree, fullMdmLinkDefClassificationTree)
        {
            LinkDefClassificationTree = fullMdmLinkDefClassificationTree;
        }
        #endregion

        #region ILinkDefClassificationTree
        public FullMdmWrapper.ILinkDefClassificationTree LinkDefClassificationTree { get; }
        #endregion

        #region override
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperation(operationImpl, index)) return true;

            return false;
        }

        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value)) return true;

            #region ILinkDefClassificationTree
            if (Metadata.Meta.Meta.LinkDefClassificationTree.ShowMultiplicities.Match(index))
            {
                // ToList turns the wrapped sequence into a list before
                // ObjectManager.GetApiObjectEnumList converts it.
                value = ObjectManager.GetApiObjectEnumList(LinkDefClassificationTree.ShowMultiplicities.ToList());
                return true;
            }
            if (Metadata.Meta.Meta.LinkDefClassificationTree.Options.Match(index))
            {
                // Options is sent as its underlying integer, so clients receive a number rather
                // than the enum type.
                value = (int)LinkDefClassificationTree.Options;
                return true;
            }
            #endregion ILinkDefClassificationTree

            return false;
        }

        protected override bool SetValue(byte index, object value)
        {
            // Writes to ShowMultiplicities or Options are not handled here and succeed only if the
            // base recognises the index.
            if (base.SetValue(index, value)) return true;

            return false;
        }

        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            // Property names are compared with nameof. Unlisted names are left to the base call
            // above.
            switch (propertyName)
            {
                #region ILinkDefClassificationTree
                case nameof(LinkDefClassificationTree.ShowMultiplicities):
                    EnqueuePropertyEvent(Metadata.Meta.Meta.LinkDefClassificationTree.ShowMultiplicities);
                    break;
                case nameof(LinkDefClassificationTree.Options):
                    EnqueuePropertyEvent(Metadata.Meta.Meta.LinkDefClassificationTree.Options);
                    break;
                #endregion ILinkDefClassificationTree
                default:
                    break;
            }
        }
        #endregion override
    }
}
