/*
 * Publishes a wrapped structure concept right through the generic get, set and event hooks of
 * ModelObjectImpl. Each hook asks the base first and then matches the byte index against the
 * StructureConceptRight metadata members. Read, ReadWrite and IsOverridden can be read and
 * written; Subject, IsOverriddenByReferenceAdministratorRight and the two CanChange flags can only
 * be read here, and Subject is returned in its API data form. The class defines no operations of
 * its own, and property-changed names from the publisher are turned into queued events for the
 * same members.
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
using Welletec.Polynom.Wrapper.Security;
using Meta = Welletec.Polynom.Api.Metadata.Meta;

#pragma warning disable CS0108 // Член скрывает унаследованный член: отсутствует новое ключевое слово.
#pragma warning disable CS1591 // В связи с отсутствием комментария XML для открытого видимого типа или члена

namespace Welletec.Polynom.Api.Service.Implementations.Objects
  {
  internal class StructureConceptRightImpl : ModelObjectImpl, IStructureConceptRightImpl, IObjectImpl, IEntityImpl
    {
    internal StructureConceptRightImpl(ObjectManager objectManager, IStructureConceptRight fullMdmStructureConceptRight)
      : base(objectManager, Meta.Meta.StructureConceptRight, fullMdmStructureConceptRight, true)
      {
      // Stored with its specific interface; the base receives the same object as a general model
      // object.
      StructureConceptRight = fullMdmStructureConceptRight;
      }

    public IStructureConceptRight StructureConceptRight { get; }

    /// <summary>
    /// No operations beyond the base ones: the result is exactly what base.ExecuteOperation
    /// returns.
    /// </summary>
    public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
      {
      if (base.ExecuteOperation(operationImpl, index))
        {
        return true;
        }

      return false;
      }

    protected override bool GetValue(byte index, out object value)
      {
      if (base.GetValue(index, out value))
        {
        return true;
        }
      // The checks run in order and the first matching member wins; flag values are returned boxed
      // as they are.
      if (Meta.Meta.StructureConceptRight.Read.Match(index))
        {
        value = StructureConceptRight.Read;
        return true;
        }
      if (Meta.Meta.StructureConceptRight.ReadWrite.Match(index))
        {
        value = StructureConceptRight.ReadWrite;
        return true;
        }
      if (Meta.Meta.StructureConceptRight.IsOverridden.Match(index))
        {
        value = StructureConceptRight.IsOverridden;
        return true;
        }
      if (Meta.Meta.StructureConceptRight.Subject.Match(index))
        {
        // Subject is an object, so it is converted to API data instead of being handed out
        // directly.
        value = ObjectManager.GetApiObjectData(StructureConceptRight.Subject);
        return true;
        }
      if (Meta.Meta.StructureConceptRight.IsOverriddenByReferenceAdministratorRight.Match(index))
        {
        value = StructureConceptRight.IsOverriddenByReferenceAdministratorRight;
        return true;
        }
      if (Meta.Meta.StructureConceptRight.CanChangeRead.Match(index))
        {
        value = StructureConceptRight.CanChangeRead;
        return true;
        }
      if (Meta.Meta.StructureConceptRight.CanChangeReadWrite.Match(index))
        {
        value = StructureConceptRight.CanChangeReadWrite;
        return true;
        }
      return false;
      }

    /// <summary>
    /// Only three members are writable. An index for a read-only member such as Subject or
    /// CanChangeRead falls through to false, which tells the caller the index was not handled.
    /// </summary>
    protected override bool SetValue(byte index, object value)
      {
      if (base.SetValue(index, value))
        {
        return true;
        }
      if (Meta.Meta.StructureConceptRight.Read.Match(index))
        {
        var oldValue = StructureConceptRight.Read;
        // Unboxing requires a boxed bool. Any other type throws InvalidCastException and null
        // throws NullReferenceException, before the wrapped object is touched.
        var newValue = (bool)value;
        // The setter runs only on a real change, so assigning the current value leaves the wrapped
        // right untouched; true is still returned. For example, writing false to a Read that is
        // already false calls no setter.
        if (oldValue != newValue)
          {
          StructureConceptRight.Read = (bool)value;
          }
        return true;
        }
      if (Meta.Meta.StructureConceptRight.ReadWrite.Match(index))
        {
        var oldValue = StructureConceptRight.ReadWrite;
        var newValue = (bool)value;
        if (oldValue != newValue)
          {
          StructureConceptRight.ReadWrite = (bool)value;
          }
        return true;
        }
      if (Meta.Meta.StructureConceptRight.IsOverridden.Match(index))
        {
        var oldValue = StructureConceptRight.IsOverridden;
        var newValue = (bool)value;
        if (oldValue != newValue)
          {
          StructureConceptRight.IsOverridden = (bool)value;
          }
        return true;
        }
      return false;
      }

    protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
      {
      base.ProcessPropertyChangedEvent(publisher, propertyName);
      // Every readable member has a case, whether or not it is writable, so changes to read-only
      // values such as CanChangeRead that the publisher reports are also forwarded as events.
      switch (propertyName)
        {
        case nameof(global::Welletec.Polynom.Api.IStructureConceptRight.Read):
          EnqueuePropertyEvent(Meta.Meta.StructureConceptRight.Read);
          break;
        case nameof(global::Welletec.Polynom.Api.IStructureConceptRight.ReadWrite):
          EnqueuePropertyEvent(Meta.Meta.StructureConceptRight.ReadWrite);
          break;
        case nameof(global::Welletec.Polynom.Api.IStructureConceptRight.IsOverridden):
          EnqueuePropertyEvent(Meta.Meta.StructureConceptRight.IsOverridden);
          break;
        case nameof(global::Welletec.Polynom.Api.IStructureConceptRight.Subject):
          EnqueuePropertyEvent(Meta.Meta.StructureConceptRight.Subject);
          break;
        case nameof(global::Welletec.Polynom.Api.IStructureConceptRight.IsOverriddenByReferenceAdministratorRight):
          EnqueuePropertyEvent(Meta.Meta.StructureConceptRight.IsOverriddenByReferenceAdministratorRight);
          break;
        case nameof(global::Welletec.Polynom.Api.IStructureConceptRight.CanChangeRead):
          EnqueuePropertyEvent(Meta.Meta.StructureConceptRight.CanChangeRead);
          break;
        case nameof(global::Welletec.Polynom.Api.IStructureConceptRight.CanChangeReadWrite):
          EnqueuePropertyEvent(Meta.Meta.StructureConceptRight.CanChangeReadWrite);
          break;
        }
      }
    }
  }
