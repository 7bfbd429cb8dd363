/*
 * Exposes a native reference right to the index-driven protocol with a single readable member of
 * its own, Subject, which is returned as API object data and reported through a queued event when
 * the native object announces a change to it. Operations and writes add nothing beyond the base,
 * so any index the base does not handle is reported as unhandled.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
  using Welletec.Polynom.Api.Service.Implementations.Interfaces;
  using Welletec.Polynom.Api.Service.Implementations.Operations;
  using Welletec.Polynom.Api.Service.Internal;
  using Welletec.Polynom.Common.Subscriptions;
  using Welletec.Polynom.Wrapper.Common.Extensions.Model;

  internal class ReferenceRightImpl : ModelObjectImpl, IReferenceRightImpl
  {
    #region Construction and destruction

    /// <summary>
    /// Passes the native right to the base with the ReferenceRight descriptor and keeps it typed
    /// for the Subject lookup.
    /// </summary>
    internal ReferenceRightImpl(ObjectManager objectManager, Welletec.Polynom.Api.IReferenceRight fullMdmReferenceRight) 
      : base(objectManager, Metadata.Meta.Meta.ReferenceRight, fullMdmReferenceRight, true)
    {
      this.ReferenceRight = fullMdmReferenceRight;
    }
    #endregion

    public Welletec.Polynom.Api.IReferenceRight ReferenceRight { get; }

    #region Operations

    public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
    {
      if (base.ExecuteOperation(operationImpl, index))
        return true;

      return false;
    }
    #endregion

    #region Properties

    protected override bool GetValue(byte index, out object value)
    {
      if (base.GetValue(index, out value))
        return true;

      if (Metadata.Meta.Meta.ReferenceRight.Subject.Match(index))
      {
        value = this.ObjectManager.GetApiObjectData(this.ReferenceRight.Subject);
        return true;
      }

      return false;
    }

    protected override bool SetValue(byte index, object value)
    {
      if (base.SetValue(index, value))
        return true;

      return false;
    }

    protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
    {
      base.ProcessPropertyChangedEvent(publisher, propertyName);

      // Any other property name is ignored once the base has seen it.
      if (propertyName == nameof(Welletec.Polynom.Api.IReferenceRight.Subject))
        this.EnqueuePropertyEvent(Api.Metadata.Meta.Meta.ReferenceRight.Subject);
    }
    #endregion
  }
}
