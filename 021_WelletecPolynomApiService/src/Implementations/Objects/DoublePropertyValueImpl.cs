/*
 * Exposes a wrapped double property value to the API layer, where each member is addressed by a
 * byte index matched against the descriptors in Meta.Meta.DoublePropertyValue. Operation, read,
 * write and change-notification handlers each offer the index to PropertyValueImpl first and only
 * then try this type's own members. Reads return most values as they are, but Mode is cast to byte
 * and the MeasureUnit and ToValueData results are converted through
 * ObjectManager.GetApiObjectData. Change notifications from the wrapped object are mapped from
 * property name to the matching descriptor and queued.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Meta = Welletec.Polynom.Api.Metadata.Meta;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
	internal class DoublePropertyValueImpl : PropertyValueImpl, IDoublePropertyValueImpl
	{
		/// <summary>
		/// Passes the double-value descriptor to the base and keeps a typed reference, so the
		/// members below can reach double-specific properties without casting.
		/// </summary>
		internal DoublePropertyValueImpl( ObjectManager objectManager, 
                                        IDoublePropertyValue fullMdmDoublePropertyValue )
            : base( objectManager, Meta.Meta.DoublePropertyValue, fullMdmDoublePropertyValue )
		{
            DoublePropertyValue = fullMdmDoublePropertyValue;
		}

        public IDoublePropertyValue DoublePropertyValue { get; }

        /// <summary>
        /// Returns true once the index is handled, with base operations matched first; false means
        /// the index is no operation of this type.
        /// </summary>
        public override bool ExecuteOperation( SyncOverAsyncOperationImpl operationImpl, byte index )
        {
            if ( base.ExecuteOperation( operationImpl, index ) )
                return true;

            if ( Meta.Meta.DoublePropertyValue.ToValueData.Match( index ) )
            {

                // The object returned by ToValueData is converted with GetApiObjectData before
                // being handed back to the caller.
                var propertyValue = DoublePropertyValue.ToValueData();
                return operationImpl.ReturnResult( ObjectManager.GetApiObjectData( propertyValue ) );
            }
            return false;
        }            

		/// <summary>
		/// Returns true with value set when the index names a readable member, trying base members
		/// first; otherwise false.
		/// </summary>
		protected override bool GetValue( byte index, out object value )
		{
			if ( base.GetValue( index, out value ) )
				return true;

            var MetaDoubleValue = Meta.Meta.DoublePropertyValue;
            if ( MetaDoubleValue.Mode.Match(index) )
            {
                // Mode is cast to byte, so the caller receives a byte rather than the Mode type
                // itself.
                value = (byte)DoublePropertyValue.Mode;
                return true;
            }
            if (MetaDoubleValue.MeasureUnit.Match(index))
            {
                // MeasureUnit is an object, so it is converted with GetApiObjectData rather than
                // returned directly.
                value = ObjectManager.GetApiObjectData(DoublePropertyValue.MeasureUnit);                
                return true;
            }
            if (MetaDoubleValue.Value.Match(index))
            {
                value = DoublePropertyValue.Value;
                return true;
            }
            if (MetaDoubleValue.MinValue.Match(index))
            {
                value = DoublePropertyValue.MinValue;
                return true;
            }
            if (MetaDoubleValue.MaxValue.Match(index))
            {
                value = DoublePropertyValue.MaxValue;
                return true;
            }
            if (MetaDoubleValue.LowerTolerance.Match(index))
            {
                value = DoublePropertyValue.LowerTolerance;
                return true;
            }
            if (MetaDoubleValue.UpperTolerance.Match(index))
            {
                value = DoublePropertyValue.UpperTolerance;
                return true;
            }
            return false;
		}

		/// <summary>
		/// No member of this type is writable here: only base-handled indexes succeed, and any
		/// double-specific index such as Value returns false.
		/// </summary>
		protected override bool SetValue( byte index, object value )
		{
			if ( base.SetValue( index, value ) )
				return true;

			return false;
		}

		/// <summary>
		/// Property names are compared through nameof on the wrapped interface; names not listed
		/// here queue no event beyond what the base does.
		/// </summary>
		protected override void ProcessPropertyChangedEvent( IPublisher publisher, string propertyName )
		{
			base.ProcessPropertyChangedEvent( publisher, propertyName );
            var MetaDoubleValue = Meta.Meta.DoublePropertyValue;
            switch (propertyName)
			{
                case nameof(IDoublePropertyValue.Mode ):
					EnqueuePropertyEvent( MetaDoubleValue.Mode );
					break;
                case nameof(IDoublePropertyValue.MeasureUnit):
                    EnqueuePropertyEvent(MetaDoubleValue.MeasureUnit);
                    break;
                case nameof(IDoublePropertyValue.Value):
                    EnqueuePropertyEvent(MetaDoubleValue.Value);
                    break;
                case nameof(IDoublePropertyValue.MinValue):
                    EnqueuePropertyEvent(MetaDoubleValue.MinValue);
                    break;
                case nameof(IDoublePropertyValue.MaxValue):
                    EnqueuePropertyEvent(MetaDoubleValue.MaxValue);
                    break;
                case nameof(IDoublePropertyValue.LowerTolerance ):
                    EnqueuePropertyEvent(MetaDoubleValue.LowerTolerance);
                    break;
                case nameof(IDoublePropertyValue.UpperTolerance):
                    EnqueuePropertyEvent(MetaDoubleValue.UpperTolerance);
                    break;
            }
		}
	}
}
