/*
 * Base for business-process items. Each property reads its backing field through RequestData, or
 * through EnsureManagedCollection for NextNodes, keyed by a descriptor from
 * Meta.BusinessProcessItem. SetValue routes an incoming index to the matching field once the base
 * type has declined it. AddNextNode hands the new successor to ProxyClient.Execute rather than
 * changing the local collection.
 */
namespace Welletec.Polynom.Api.Objects
{
    using Welletec.Polynom.Api.Collections;
    using Welletec.Polynom.Api.Metadata;
    using Welletec.Polynom.Api.Metadata.Base;
    using Welletec.Polynom.Api.Metadata.Meta;
    using Welletec.Polynom.Api.Metadata.Metas;
    using System;

    /// <summary>
    /// Элемент бизнес-процесса.
    /// </summary>
    internal abstract class BusinessProcessItem : ApiObject, IBusinessProcessItem
    {
        #region Data

        private IBusinessProcess _businessProcess;
        private ILane _lane;
        private IBusinessProcessItemDefinition _definition;
        /// <summary>
        /// This field is filled only through EnsureManagedCollection in the NextNodes getter;
        /// SetValue has no branch for it.
        /// </summary>
        private ManagedApiCollection _nextNodes;

        #endregion

        protected BusinessProcessItem(ApiObjectMeta apiObjectMeta, Int32 objectId) : base(apiObjectMeta, objectId)
        {
        }

        /// <summary>
        /// Бизнес-процесс, который содержит данный элемент.
        /// </summary>
        public IBusinessProcess BusinessProcess
        {
            get { return RequestData<IBusinessProcess>(Meta.BusinessProcessItem.BusinessProcess, ref _businessProcess); }
        }

        /// <summary>
        /// Дорожка, на которой выполняется данный элемент.
        /// </summary>
        public ILane Lane
        {
            get { return RequestData<ILane>(Meta.BusinessProcessItem.Lane, ref _lane); }
        }

        /// <summary>
        /// Описание данного элемента.
        /// </summary>
        public IBusinessProcessItemDefinition Definition
        {
            get { return RequestData<IBusinessProcessItemDefinition>(Meta.BusinessProcessItem.Definition, ref _definition); }
        }

        /// <summary>
        /// Следующие элементы бизнес-процесса для выполнения.
        /// </summary>
        public IApiReadOnlyCollection<IBusinessProcessItem> NextNodes
        {
            get { return EnsureManagedCollection<IBusinessProcessItem>(Meta.BusinessProcessItem.NextNodes, ref _nextNodes); }
        }

        /// <summary>
        /// Добавить указанный элемент для последующего выполнения.
        /// </summary>
        /// <param name="nextNode">Элемент для добавления.</param>
        public void AddNextNode(IBusinessProcessItem nextNode)
        {
            // The current object, the operation descriptor and the argument go to
            // ProxyClient.Execute; the cached _nextNodes collection is not touched here.
            ProxyClient.Execute<IBusinessProcessItem>(this, Meta.BusinessProcessItem.AddNextNodeByNextNode, nextNode);
        }

        /// <summary>
        /// An index the base type accepts never reaches the checks below. Each Match call compares
        /// the index with one property descriptor, and the first hit casts and stores the value.
        /// </summary>
        protected override Boolean SetValue(Byte index, Object value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }

            if (Meta.BusinessProcessItem.BusinessProcess.Match(index))
            {
                _businessProcess = (IBusinessProcess)value;
                return true;
            }

            if (Meta.BusinessProcessItem.Lane.Match(index))
            {
                _lane = (ILane)value;
                return true;
            }

            if (Meta.BusinessProcessItem.Definition.Match(index))
            {
                _definition = (IBusinessProcessItemDefinition)value;
                return true;
            }

            // False tells the caller that no field in this class or its base matched the index.
            return false;
        }
    }
}
