/*
 * Wraps a comparing condition that applies to an element and adds no members of its own.
 * ExecuteOperation and SetValue simply forward to ComparingConditionImpl and return false for
 * anything it does not handle.
 */
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Api;
using Welletec.Polynom.Api;
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Common;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    internal class ComparingConditionForElementImpl : ComparingConditionImpl, IComparingConditionForElementImpl
    {
        /// <summary>
        /// The base receives this class's meta, so inherited dispatch matches indexes against the
        /// element-specific descriptors.
        /// </summary>
        internal ComparingConditionForElementImpl(ObjectManager objectManager, IComparingConditionForElement fullMdmComparingConditionForElement) : base(objectManager, Meta.ComparingConditionForElement, fullMdmComparingConditionForElement)
        {
            ComparingConditionForElement = fullMdmComparingConditionForElement;
        }

        /// <summary>
        /// Holds the same object the base receives, typed under its element-specific interface.
        /// </summary>
        public IComparingConditionForElement ComparingConditionForElement { get; }

        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperation(operationImpl, index))
                return true;

            return false;
        }

        /// <summary>
        /// Nothing beyond the base is writable; an unhandled index returns false.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value)) return true;

            return false;
        }
    }
}
