/*
 * Wraps a color property value for API access. ExecuteOperation serves ToValueData, GetValue
 * exposes the Color, and ProcessPropertyChangedEvent turns the wrapped object's "Color" change
 * notice into a queued property event. Each override calls the base first, so members handled
 * there are not dispatched again here.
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
using System.Drawing;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    internal class ColorPropertyValueImpl : PropertyValueImpl, IColorPropertyValueImpl
    {
        internal ColorPropertyValueImpl(ObjectManager objectManager, IColorPropertyValue fullMdmColorPropertyValue) : base(objectManager, Meta.ColorPropertyValue, fullMdmColorPropertyValue)
        {
            ColorPropertyValue = fullMdmColorPropertyValue;
        }

        public IColorPropertyValue ColorPropertyValue { get; }

        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperation(operationImpl, index))
                return true;

            #region ToValueData

            // ToValueData is declared on the general property value metadata, so the color meta is
            // cast to PropertyValueMeta to reach its descriptor.
            if (((PropertyValueMeta)Meta.ColorPropertyValue).ToValueData.Match(index))
            {

                var result = ColorPropertyValue.ToValueData();
                // The returned value data is converted by ObjectManager into ApiObjectData for the
                // client.
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(result));
            }
            #endregion

            return false;
        }

        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value)) return true;

            if (Meta.ColorPropertyValue.Color.Match(index))
            {
                // The Color is returned boxed as object, without conversion to ApiObjectData.
                value = ColorPropertyValue.Color;
                return true;
            }

            return false;
        }

        protected override bool SetValue(byte index, object value)
        {
            // No color-specific property is writable here; anything the base rejects falls through
            // to false.
            if (base.SetValue(index, value)) return true;

            return false;
        }

        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            // The name must match exactly, since string == is an ordinal, case-sensitive
            // comparison.
            if (propertyName == "Color")
            {
                EnqueuePropertyEvent(Meta.ColorPropertyValue.Color);
                return;
            }
        }
    }
}
