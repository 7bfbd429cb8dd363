/*
 * Exposes a wrapper property object to API clients through byte-indexed members of the Property
 * metadata. Each override first lets ModelObjectImpl handle the index and only then tries its own
 * members, so a base member wins over one here with the same index. ExecuteOperation runs the
 * value-assignment and evaluation operations. GetValue answers reads, and SetValue accepts no
 * writes of its own. The two event handlers turn wrapper change notifications into queued member
 * events. Every member read or call goes through the wrapper object kept in Property.
 */
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.DataContract.Struct;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Common.Subscriptions;
using Wrapper = Welletec.Polynom.Wrapper;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Wrapper.Common;

#pragma warning disable IDE0032
#pragma warning disable IDE0072
#pragma warning disable IDE0047, IDE0004 // avoid inp.(Cast) on each line

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    /// <summary>
    /// Property PropertyImpl is an implementation of <see cref="IProperty"/>.
    /// </summary>
    internal class PropertyImpl :
        ModelObjectImpl, IPropertyImpl
    {
        #region Constructors

        /// <summary>
        /// Конструктор для создания Property.
        /// </summary>
        internal PropertyImpl(ObjectManager objectManager, IProperty fullMdmProperty) : base(objectManager, Meta.Property, fullMdmProperty, true)
        {
            // Stored under its IProperty type so every member below can call the wrapper directly.
            Property = fullMdmProperty;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Underlying wrapper FullMdm object (implementation of <see cref="IProperty"/>):
        /// </summary>
        public IProperty Property { get; }
        #endregion

        #region Execute Methods

        /// <summary>
        /// Dispatches an operation by its byte index. True means the operation was handled and a
        /// result or void was returned through operationImpl. False means neither base nor this
        /// class knows the index.
        /// </summary>
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperation(operationImpl, index))
                return true;

            // Parameter 0 is optional. When the client sends null, AssignPropertyValue receives
            // null data. The wrapper object it returns is converted to its API form.
            if (Meta.Property.AssignPropertyValueByData.Match(index))
            {
                IPropertyValueData paramPropertyValueData = null;
                var param = operationImpl.GetParam<ApiPropValueData>(0);
                if (param!= null)
                {
                    // The proxy pairs the client data with this property's own wrapper definition.
                    // The second argument to CreatePropertyValueData is true only when the client
                    // sent ValueData, and the client's hash and signature are passed along with
                    // it.
                    var propValueProxy = PropertyValueImpl.CreatePropertyValueProxy(ObjectManager, GetWrapperPropertyDefinition(operationImpl), param);
                    paramPropertyValueData = ObjectManager.FullMdmFactory.CreatePropertyValueData(propValueProxy, param.ValueData != null, param.Hash.Hash, param.Hash.Signature);
                }
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(Property.AssignPropertyValue(paramPropertyValueData)));
            }

            // Evaluate takes no parameters and returns nothing, so the client only gets a void
            // completion.
            if (Meta.Property.Evaluate.Match(index))
            {
                Property.Evaluate();
                return operationImpl.ReturnVoid();
            }

            return false;
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Reads a member by index into value. Id, DisplayName, IsOwn and IsLinked are returned as
        /// they are. Every other member is an object reference and goes through
        /// ObjectManager.GetApiObjectData to become API object data.
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
                return true;

            if (Meta.Property.Id.Match(index))
            {
                value = Property.Id;
                return true;
            }

            if (Meta.Property.Owner.Match(index))
            {
                value = ObjectManager.GetApiObjectData(Property.Owner);
                return true;
            }

            if (Meta.Property.DisplayName.Match(index))
            {
                value = Property.DisplayName;
                return true;
            }

            if (Meta.Property.Contract.Match(index))
            {
                value = ObjectManager.GetApiObjectData(Property.Contract);
                return true;
            }

            if (Meta.Property.Definition.Match(index))
            {
                value = ObjectManager.GetApiObjectData(Property.Definition);
                return true;
            }

            if (Meta.Property.LinkedPropertyInfo.Match(index))
            {
                value = ObjectManager.GetApiObjectData(Property.LinkedPropertyInfo);
                return true;
            }

            if (Meta.Property.Value.Match(index))
            {
                value = ObjectManager.GetApiObjectData(Property.Value);
                return true;
            }

            if (Meta.Property.IsOwn.Match(index))
            {
                value = Property.IsOwn;
                return true;
            }

            if (Meta.Property.IsLinked.Match(index))
            {
                value = Property.IsLinked;
                return true;
            }

            if (Meta.Property.ContractPropertySource.Match(index))
            {
                value = ObjectManager.GetApiObjectData(Property.ContractPropertySource);
                return true;
            }

            if (Meta.Property.Qualifier.Match(index))
            {
                value = ObjectManager.GetApiObjectData(Property.Qualifier);
                return true;
            }

            if (Meta.Property.EvaluationPropertyInfo.Match(index))
            {
                value = ObjectManager.GetApiObjectData(Property.EvaluationPropertyInfo);
                return true;
            }

            return false;
        }
        /// <summary>
        /// No Property member is writable at this level. Only indexes that base.SetValue accepts
        /// can change, and every other write returns false.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;


            // property is read only
            
            return false;
        }
        /// <summary>
        /// The wrapper's property tells of a new value only as a change of the whole property.
        /// </summary>
        protected override void OnEventProcessing(IPublisher publisher, ISubscriber subscriber, SubscriptionInfo info, Event anEvent)
        {
            // Calling base first keeps the inherited event handling; the Property-specific member
            // events are added after it.
            base.OnEventProcessing(publisher, subscriber, info, anEvent);
            // Every ObjectChangedEvent is reported as a PropValue difference, which
            // EmitPropertyEvents turns into a single Value event. DisplayName and Definition are
            // not queued on this path.
            if (anEvent is Wrapper.Common.Extensions.Model.Events.ObjectChangedEvent)
                EmitPropertyEvents(Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties.PropertyValueDifference.PropValue);
        }

        /// <summary>
        /// Sends the client the fields a change of the property's snapshot touched.
        /// </summary>
        public void EmitPropertyEvents(Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties.PropertyValueDifference difference)
        {
            // Each flag of the difference is tested on its own, so one call can queue several
            // events. For example, DisplayName | MeasureUnit queues DisplayName and Value, while
            // PropValue alone queues only Value.
            if ((difference & Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties.PropertyValueDifference.DisplayName) != 0)
                EnqueuePropertyEvent(Meta.Property.DisplayName);
            if ((difference & Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties.PropertyValueDifference.PropertyDefinition) != 0)
                EnqueuePropertyEvent(Meta.Property.Definition);
            // A new value and a new measure unit both surface as the same Value member, so the
            // client gets one Value event for either change or for both.
            if ((difference & (Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties.PropertyValueDifference.PropValue | Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties.PropertyValueDifference.MeasureUnit)) != 0)
                EnqueuePropertyEvent(Meta.Property.Value);
        }

        /// <summary>
        /// Maps a changed wrapper member name to the matching metadata member. The case labels use
        /// nameof on IProperty, so a renamed member keeps its case in step at compile time. Names
        /// not listed reach default and queue nothing beyond what base queued.
        /// </summary>
        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            switch (propertyName)
            {
                case nameof(IProperty.Id):
                    EnqueuePropertyEvent(Meta.Property.Id);
                    break;
                case nameof(IProperty.Owner):
                    EnqueuePropertyEvent(Meta.Property.Owner);
                    break;
                case nameof(IProperty.DisplayName):
                    EnqueuePropertyEvent(Meta.Property.DisplayName);
                    break;
                case nameof(IProperty.Contract):
                    EnqueuePropertyEvent(Meta.Property.Contract);
                    break;
                case nameof(IProperty.Definition):
                    EnqueuePropertyEvent(Meta.Property.Definition);
                    break;
                case nameof(IProperty.LinkedPropertyInfo):
                    EnqueuePropertyEvent(Meta.Property.LinkedPropertyInfo);
                    break;
                case nameof(IProperty.Value):
                    EnqueuePropertyEvent(Meta.Property.Value);
                    break;
                case nameof(IProperty.IsOwn):
                    EnqueuePropertyEvent(Meta.Property.IsOwn);
                    break;
                case nameof(IProperty.IsLinked):
                    EnqueuePropertyEvent(Meta.Property.IsLinked);
                    break;
                case nameof(IProperty.ContractPropertySource):
                    EnqueuePropertyEvent(Meta.Property.ContractPropertySource);
                    break;
                case nameof(IProperty.Qualifier):
                    EnqueuePropertyEvent(Meta.Property.Qualifier);
                    break;
                case nameof(IProperty.EvaluationPropertyInfo):
                    EnqueuePropertyEvent(Meta.Property.EvaluationPropertyInfo);
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Supplies the definition that AssignPropertyValueByData pairs with the client data, read
        /// through Property.WrapperProperty.
        /// </summary>
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions.IPropertyDefinition GetWrapperPropertyDefinition(SyncOverAsyncOperationImpl operationImpl)
        {
            return Property.WrapperProperty.Definition;
        }
        #endregion
    }
}
