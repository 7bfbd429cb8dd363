/*
 * Maps API requests for a wrapped string property value onto that value. Each handler consults the
 * base PropertyValueImpl first, and indices the base does not claim are matched against the
 * StringPropertyValue metadata. Reads expose IsNull and Value, the single operation converts the
 * value to data, and no property is writable at this level. Property-changed notifications from
 * the publisher are turned into queued property events for the matching metadata members.
 */
using Welletec.Polynom.Api.DataContract;
using Welletec.Polynom.Api.Metadata;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Api;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Api;
using Meta = Welletec.Polynom.Api.Metadata.Meta;

#pragma warning disable CS0108 // Член скрывает унаследованный член: отсутствует новое ключевое слово.
#pragma warning disable CS1591 // В связи с отсутствием комментария XML для открытого видимого типа или члена

namespace Welletec.Polynom.Api.Service.Implementations.Objects
  {
  internal class StringPropertyValueImpl : PropertyValueImpl, IStringPropertyValueImpl, IPropertyValueImpl, IObjectImpl, IEntityImpl
    {
    internal StringPropertyValueImpl(ObjectManager objectManager, IStringPropertyValue fullMdmStringPropertyValue)
      : base(objectManager, Meta.Meta.StringPropertyValue, fullMdmStringPropertyValue)
      {
      StringPropertyValue = fullMdmStringPropertyValue;
      }

    public IStringPropertyValue StringPropertyValue { get; }

    public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
      {
      if (base.ExecuteOperation(operationImpl, index))
        {
        return true;
        }

      if (Meta.Meta.StringPropertyValue.ToValueData.Match(index))
        {
        // The result of ToValueData is returned in its API data form through ObjectManager, as are
        // the other object results in these classes.
        return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(StringPropertyValue.ToValueData()));
        }
      return false;
      }

    protected override bool GetValue(byte index, out object value)
      {
      if (base.GetValue(index, out value))
        {
        return true;
        }
      // Both values are read from the wrapped object on each request; nothing is cached here.
      if (Meta.Meta.StringPropertyValue.IsNull.Match(index))
        {
        value = StringPropertyValue.IsNull;
        return true;
        }
      if (Meta.Meta.StringPropertyValue.Value.Match(index))
        {
        value = StringPropertyValue.Value;
        return true;
        }
      return false;
      }

    /// <summary>
    /// Adds no writable members, so any index the base does not accept yields false.
    /// </summary>
    protected override bool SetValue(byte index, object value)
      {
      if (base.SetValue(index, value))
        {
        return true;
        }
      return false;
      }

    protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
      {
      base.ProcessPropertyChangedEvent(publisher, propertyName);
      // Names are compared with nameof on the API interfaces. IsNull comes from the general
      // property-value interface and Value from the string-specific one. A name with no case
      // enqueues nothing beyond what the base already did.
      switch (propertyName)
        {
        case nameof(global::Welletec.Polynom.Api.IPropertyValueData.IsNull):
          EnqueuePropertyEvent(Meta.Meta.StringPropertyValue.IsNull);
          break;
        case nameof(global::Welletec.Polynom.Api.IStringPropertyValueData.Value):
          EnqueuePropertyEvent(Meta.Meta.StringPropertyValue.Value);
          break;
        }
      }
    }
  }
