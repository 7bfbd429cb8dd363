/*
 * Exposes a native reference security object to the index-driven protocol. Two operations add or
 * remove a right for an access subject. Two read-only properties give the owning reference and
 * whether the current user may edit the reference structure, and Rights is served as a member
 * collection. Each override lets the ModelObjectImpl base try the index first and returns false
 * for anything neither recognises, and change events for the two properties are queued under their
 * descriptors.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
  using Welletec.Polynom.Api.Service.Implementations.Collections;
  using Welletec.Polynom.Api.Service.Implementations.Interfaces;
  using Welletec.Polynom.Api.Service.Implementations.Operations;
  using Welletec.Polynom.Api.Service.Internal;
  using Welletec.Polynom.Common.Subscriptions;
  using Welletec.Polynom.Wrapper.Common.Extensions.Model;

  internal class ReferenceSecurityImpl : ModelObjectImpl, IReferenceSecurityImpl
  {
    #region Construction and destruction

    internal ReferenceSecurityImpl(ObjectManager objectManager, Welletec.Polynom.Api.IReferenceSecurity fullMdmReferenceSecurity)
      : base(objectManager, Metadata.Meta.Meta.ReferenceSecurity, fullMdmReferenceSecurity, true)
    {
      this.ReferenceSecurity = fullMdmReferenceSecurity;
    }

    public Welletec.Polynom.Api.IReferenceSecurity ReferenceSecurity { get; }
    #endregion

    #region Operations

    public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
    {
      if (base.ExecuteOperation(operationImpl, index))
        return true;

      // The subject may be null, in which case the null-conditional access hands null to
      // AddRightAsync. Its result goes through ObjectManager.GetData rather than GetApiObjectData,
      // which the other object results use, so the value AddRightAsync returns is converted by
      // that route instead.
      if (Metadata.Meta.Meta.ReferenceSecurity.AddRightAsyncBySubject.Match(index))
      {
        ISecurityAccessSubjectImpl subjectSecurityAccessSubjectImpl = operationImpl.GetParamImpl<ISecurityAccessSubjectImpl>(0);
        subjectSecurityAccessSubjectImpl.EnsureValidOrNull("subject");
        return operationImpl.ReturnResult(this.ObjectManager.GetData(this.ReferenceSecurity.AddRightAsync(subjectSecurityAccessSubjectImpl?.SecurityAccessSubject)));
      }

      // Mirrors the add branch, with the same null handling and GetData conversion.
      if (Metadata.Meta.Meta.ReferenceSecurity.RemoveRightAsyncBySubject.Match(index))
      {
        ISecurityAccessSubjectImpl subjectSecurityAccessSubjectImpl = operationImpl.GetParamImpl<ISecurityAccessSubjectImpl>(0);
        subjectSecurityAccessSubjectImpl.EnsureValidOrNull("subject");
        return operationImpl.ReturnResult(this.ObjectManager.GetData(this.ReferenceSecurity.RemoveRightAsync(subjectSecurityAccessSubjectImpl?.SecurityAccessSubject)));
      }

      return false;
    }
    #endregion

    #region Properties

    protected override bool GetValue(byte index, out object value)
    {
      if (base.GetValue(index, out value))
        return true;

      if (Metadata.Meta.Meta.ReferenceSecurity.Reference.Match(index))
      {
        value = this.ObjectManager.GetApiObjectData(this.ReferenceSecurity.Reference);
        return true;
      }

      // A plain bool that is returned as is, unlike Reference, which is converted to API object
      // data.
      if (Metadata.Meta.Meta.ReferenceSecurity.CurrentUserCanEditReferenceStructure.Match(index))
      {
        value = this.ReferenceSecurity.CurrentUserCanEditReferenceStructure;
        return true;
      }

      return false;
    }

    /// <summary>
    /// Both properties are read-only here, so every write the base does not handle returns false.
    /// </summary>
    protected override bool SetValue(byte index, object value)
    {
      if (base.SetValue(index, value))
        return true;

      return false;
    }

    protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
    {
      base.ProcessPropertyChangedEvent(publisher, propertyName);

      switch (propertyName)
      {
        case nameof(Welletec.Polynom.Api.IReferenceSecurity.Reference):
          this.EnqueuePropertyEvent(Api.Metadata.Meta.Meta.ReferenceSecurity.Reference);
          break;

        case nameof(Welletec.Polynom.Api.IReferenceSecurity.CurrentUserCanEditReferenceStructure):
          this.EnqueuePropertyEvent(Api.Metadata.Meta.Meta.ReferenceSecurity.CurrentUserCanEditReferenceStructure);
          break;
      }
    }
    #endregion

    #region Collections

    public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
    {
      if (base.GetMemberCollection(operationImpl, index, collectionId))
        return true;

      // The Rights collection is wrapped with this object as owner and the caller's collectionId,
      // and the result of IsAlive decides the return value.
      if (Metadata.Meta.Meta.ReferenceSecurity.Rights.Match(index))
        return new CollectionImpl(this.ObjectManager, this.ObjectManager.PropertiesModelRegistry, this, this.ReferenceSecurity.Rights, collectionId).IsAlive();

      return false;
    }
    #endregion
  }
}
