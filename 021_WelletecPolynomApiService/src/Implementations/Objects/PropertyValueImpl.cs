/*
 * Base class for API objects that wrap a wrapper property value. Concrete subclasses pass their
 * own metadata to the constructor, while the members here match against the shared PropertyValue
 * metadata. It answers the ToValueData and SameAsByOther operations and reads Type, IsNull and
 * Definition. It accepts no writes of its own and queues events when the wrapper reports any of
 * those three members changed. Client value data sent for comparison is rebuilt into wrapper data
 * using the value's own wrapper definition.
 */
using System;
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
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Wrapper.Common;

#pragma warning disable IDE0032
#pragma warning disable IDE0072
#pragma warning disable IDE0047, IDE0004 // avoid inp.(Cast) on each line

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    /// <summary>
    /// Property PropertyValueImpl is an implementation of <see cref="IPropertyValue"/>.
    /// <br/>
    /// <br/>Описание: Значение свойства, состоящее из конкретных данных и их свойств/ограничений (определение значения свойства). В отличие от <i>Значений данных</i> предоставляет дополнительную информацию/средства манипуляции для конкретного свойства в рамках конкретного объекта.
    /// </summary>
    internal abstract partial class PropertyValueImpl :
        ModelObjectImpl, IPropertyValueImpl
    {
        /// <summary>
        /// apiObjectMeta comes from the subclass, so each subclass registers under its own metadata
        /// while sharing the members here.
        /// </summary>
        internal PropertyValueImpl(ObjectManager objectManager, ApiObjectMeta apiObjectMeta, IPropertyValue fullMdmPropertyValue) :
           base(objectManager, apiObjectMeta, fullMdmPropertyValue, true)
        {
            PropertyValue = fullMdmPropertyValue;
        }

        #region Properties

        /// <summary>
        /// Underlying wrapper FullMdm object (implementation of <see cref="IPropertyValue"/>):
        /// </summary>
        public IPropertyValue PropertyValue { get; }
        #endregion

        #region Execute Methods

        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperation(operationImpl, index))
                return true;

            // Converts the value to value data in the wrapper and returns it as API object data.
            if (Meta.PropertyValue.ToValueData.Match(index))
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(PropertyValue.ToValueData()));

            // Parameter 0 is optional client value data. When present, it is rebuilt with this
            // value's wrapper definition, flagged by whether ValueData was sent, and passed on
            // with its hash and signature. SameAs receives null when nothing was sent, and its
            // result goes back without conversion.
            if (Meta.PropertyValue.SameAsByOther.Match(index))
            {
                IPropertyValueData param0PropertyValueData = null;
                var param0 = operationImpl.GetParam<ApiPropValueData>(0);
                if (param0!= null)
                {
                    var propValueProxy = CreatePropertyValueProxy(ObjectManager, GetWrapperPropertyDefinition(operationImpl), param0);
                    param0PropertyValueData = ObjectManager.FullMdmFactory.CreatePropertyValueData(propValueProxy, param0.ValueData != null, param0.Hash.Hash, param0.Hash.Signature);
                }
                return operationImpl.ReturnResult(PropertyValue.SameAs(param0PropertyValueData));
            }

            return false;
        }
        #endregion

        #region Protected Methods

        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
                return true;

            if (Meta.PropertyValue.Type.Match(index))
            {
                // The enum is returned as its ushort number, not as the enum type.
                value = (ushort)PropertyValue.Type;
                return true;
            }

            if (Meta.PropertyValue.IsNull.Match(index))
            {
                value = PropertyValue.IsNull;
                return true;
            }

            if (Meta.PropertyValue.Definition.Match(index))
            {
                value = ObjectManager.GetApiObjectData(PropertyValue.Definition);
                return true;
            }

            return false;
        }
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;


            // property is read only
            
            return false;
        }
        /// <summary>
        /// Only Type, IsNull and Definition are mapped; any other name queues nothing beyond what
        /// base queued.
        /// </summary>
        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            switch (propertyName)
            {
                case nameof(IPropertyValue.Type):
                    EnqueuePropertyEvent(Meta.PropertyValue.Type);
                    break;
                case nameof(IPropertyValue.IsNull):
                    EnqueuePropertyEvent(Meta.PropertyValue.IsNull);
                    break;
                case nameof(IPropertyValue.Definition):
                    EnqueuePropertyEvent(Meta.PropertyValue.Definition);
                    break;
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Supplies the definition that SameAsByOther uses to rebuild client data, read from the
        /// wrapped value through WrapperPropertyValue.
        /// </summary>
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions.IPropertyDefinition GetWrapperPropertyDefinition(SyncOverAsyncOperationImpl operationImp)
        {
            return PropertyValue.WrapperPropertyValue.Definition;
        }
        #endregion
    }
}
