/*
 * Exposes one end of a comparing condition definition to API clients. It offers operations to add,
 * remove or test a property qualifier, a collection view of the end's qualifiers, and read-only
 * links to the owning condition definition and to a link definition end. Every override defers to
 * the base first and returns false for unmatched indexes. Change notices named
 * "ComparingConditionDefinition" or "LinkDefinitionEnd" from the wrapped object are forwarded as
 * queued property events, so clients watching those links see updates.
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
    internal class ComparingConditionDefinitionEndImpl : ModelObjectImpl, IComparingConditionDefinitionEndImpl
    {
        /// <summary>
        /// The base constructor receives this class's meta, which its own dispatch uses, along with
        /// the wrapped end.
        /// </summary>
        internal ComparingConditionDefinitionEndImpl(ObjectManager objectManager, IComparingConditionDefinitionEnd fullMdmComparingConditionDefinitionEnd) : base(objectManager, Meta.ComparingConditionDefinitionEnd, fullMdmComparingConditionDefinitionEnd, true)
        {
            ComparingConditionDefinitionEnd = fullMdmComparingConditionDefinitionEnd;
        }

        public IComparingConditionDefinitionEnd ComparingConditionDefinitionEnd { get; }

        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperation(operationImpl, index))
                return true;

            #region AddPropertyQualifierByPropertyQualifier

            if (Meta.ComparingConditionDefinitionEnd.AddPropertyQualifierByPropertyQualifier.Match(index))
            {
                // A missing qualifier is passed on as null; a supplied one is validated first
                // under the name "propertyQualifier".
                var paramImpl_propertyQualifier = operationImpl.GetParamImpl<IPropertyQualifierImpl>(0);
                if (paramImpl_propertyQualifier != null) paramImpl_propertyQualifier.EnsureValidOrNull("propertyQualifier");

                var result = ComparingConditionDefinitionEnd.AddPropertyQualifier(paramImpl_propertyQualifier?.PropertyQualifier);
                // The result goes back through ReturnResult directly, without the ApiObjectData
                // conversion used for object results.
                return operationImpl.ReturnResult(result);
            }
            #endregion

            #region RemovePropertyQualifierByPropertyQualifier

            // Removal uses the same single-parameter layout as the add operation: the qualifier at
            // position 0.
            if (Meta.ComparingConditionDefinitionEnd.RemovePropertyQualifierByPropertyQualifier.Match(index))
            {
                var paramImpl_propertyQualifier = operationImpl.GetParamImpl<IPropertyQualifierImpl>(0);
                if (paramImpl_propertyQualifier != null) paramImpl_propertyQualifier.EnsureValidOrNull("propertyQualifier");

                var result = ComparingConditionDefinitionEnd.RemovePropertyQualifier(paramImpl_propertyQualifier?.PropertyQualifier);
                return operationImpl.ReturnResult(result);
            }
            #endregion

            #region CanAddPropertyQualifierByPropertyQualifier

            // This check takes the same qualifier parameter as the add operation and returns the
            // wrapped object's answer as it is.
            if (Meta.ComparingConditionDefinitionEnd.CanAddPropertyQualifierByPropertyQualifier.Match(index))
            {
                var paramImpl_propertyQualifier = operationImpl.GetParamImpl<IPropertyQualifierImpl>(0);
                if (paramImpl_propertyQualifier != null) paramImpl_propertyQualifier.EnsureValidOrNull("propertyQualifier");

                var result = ComparingConditionDefinitionEnd.CanAddPropertyQualifier(paramImpl_propertyQualifier?.PropertyQualifier);
                return operationImpl.ReturnResult(result);
            }
            #endregion

            return false;
        }

        public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
        {
            // Collections known to the base are created there first; only the qualifier collection
            // is handled here.
            if (base.GetMemberCollection(operationImpl, index, collectionId))
                return true;

            #region Collection PropertyQualifiers: IPropertyQualifierImpl

            // A CollectionImpl is built over the end's PropertyQualifiers with the properties
            // model registry, this object as owner and the caller's collectionId. The index counts
            // as handled only if IsAlive() reports true.
            if (Meta.ComparingConditionDefinitionEnd.PropertyQualifiers.Match(index)) return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, ComparingConditionDefinitionEnd.PropertyQualifiers, collectionId).IsAlive();
            #endregion

            return false;
        }

        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value)) return true;

            #region Link ComparingConditionDefinition: IComparingConditionDefinitionImpl

            if (Meta.ComparingConditionDefinitionEnd.ComparingConditionDefinition.Match(index))
            {
                // Links are converted with GetApiObjectData so the client receives object data for
                // the linked definition, not the model object itself.
                value = ObjectManager.GetApiObjectData(ComparingConditionDefinitionEnd.ComparingConditionDefinition);
                return true;
            }
            #endregion

            #region Link LinkDefinitionEnd: ILinkDefinitionEndImpl

            if (Meta.ComparingConditionDefinitionEnd.LinkDefinitionEnd.Match(index))
            {
                // The link definition end is exposed the same way, as converted ApiObjectData.
                value = ObjectManager.GetApiObjectData(ComparingConditionDefinitionEnd.LinkDefinitionEnd);
                return true;
            }
            #endregion

            return false;
        }

        protected override bool SetValue(byte index, object value)
        {
            // Both links are read-only here, so no index beyond the base's is writable.
            if (base.SetValue(index, value)) return true;

            return false;
        }

        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            // The base processes the notice first; the checks below only add the link events.
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            // Each recognized name queues the matching descriptor, and the return skips the
            // remaining comparisons.
            if (propertyName == "ComparingConditionDefinition")
            {
                EnqueuePropertyEvent(Meta.ComparingConditionDefinitionEnd.ComparingConditionDefinition);
                return;
            }

            if (propertyName == "LinkDefinitionEnd")
            {
                EnqueuePropertyEvent(Meta.ComparingConditionDefinitionEnd.LinkDefinitionEnd);
                return;
            }
        }
    }
}
