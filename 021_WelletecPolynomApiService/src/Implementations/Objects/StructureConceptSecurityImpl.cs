/*
 * Presents a wrapped structure concept security entry to the API. Its two object-valued members,
 * Concept and StructureSecurity, are returned in API data form, and the Rights member is served as
 * a member collection. Every hook asks ModelObjectImpl first. Nothing is writable at this level,
 * and publisher property-changed names for the two object members become queued property events.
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
  internal class StructureConceptSecurityImpl : ModelObjectImpl, IStructureConceptSecurityImpl, IObjectImpl, IEntityImpl
    {
    internal StructureConceptSecurityImpl(ObjectManager objectManager, IStructureConceptSecurity fullMdmStructureConceptSecurity)
      : base(objectManager, Meta.Meta.StructureConceptSecurity, fullMdmStructureConceptSecurity, true)
      {
      StructureConceptSecurity = fullMdmStructureConceptSecurity;
      }

    public IStructureConceptSecurity StructureConceptSecurity { get; }

    public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
      {
      if (base.ExecuteOperation(operationImpl, index))
        {
        return true;
        }

      return false;
      }

    /// <summary>
    /// A match builds a CollectionImpl over the wrapped Rights, using the properties model
    /// registry, this object as owner and the caller's collectionId. The method returns the
    /// collection's IsAlive result rather than a plain true, so a collection that is not alive
    /// returns false, just as an unmatched index does.
    /// </summary>
    public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
      {
      if (base.GetMemberCollection(operationImpl, index, collectionId))
        {
        return true;
        }
      if (Meta.Meta.StructureConceptSecurity.Rights.Match(index))
        {
        return new Collections.CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, StructureConceptSecurity.Rights, collectionId).IsAlive();
        }
      return false;
      }

    protected override bool GetValue(byte index, out object value)
      {
      if (base.GetValue(index, out value))
        {
        return true;
        }
      // Both members are objects, so they are converted through ObjectManager.GetApiObjectData
      // rather than returned directly.
      if (Meta.Meta.StructureConceptSecurity.Concept.Match(index))
        {
        value = ObjectManager.GetApiObjectData(StructureConceptSecurity.Concept);
        return true;
        }
      if (Meta.Meta.StructureConceptSecurity.StructureSecurity.Match(index))
        {
        value = ObjectManager.GetApiObjectData(StructureConceptSecurity.StructureSecurity);
        return true;
        }
      return false;
      }

    /// <summary>
    /// No settable members here; anything the base rejects returns false.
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
      // Rights has no case, so only the two object members raise property events from this class.
      switch (propertyName)
        {
        case nameof(global::Welletec.Polynom.Api.IStructureConceptSecurity.Concept):
          EnqueuePropertyEvent(Meta.Meta.StructureConceptSecurity.Concept);
          break;
        case nameof(global::Welletec.Polynom.Api.IStructureConceptSecurity.StructureSecurity):
          EnqueuePropertyEvent(Meta.Meta.StructureConceptSecurity.StructureSecurity);
          break;
        }
      }
    }
  }
