/*
 * Exposes an owned document link to the API layer, matching byte indexes against the
 * Meta.OwnedDocument descriptors after ModelObjectImpl has had the first chance at each call. Its
 * two members, the document and its owner, are references read through
 * ObjectManager.GetApiObjectData and cannot be set here. Change notifications for either reference
 * become queued property events.
 */
using Welletec.Polynom.Api.Metadata;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

internal class OwnedDocumentImpl : ModelObjectImpl, IOwnedDocumentImpl
{
    internal OwnedDocumentImpl(ObjectManager objectManager, Welletec.Polynom.Api.IOwnedDocument fullMdmOwnedDocument)
        : base(objectManager, Meta.OwnedDocument, fullMdmOwnedDocument, true)
    {
        OwnedDocument = fullMdmOwnedDocument;
    }
    
    public Welletec.Polynom.Api.IOwnedDocument OwnedDocument { get; }

    /// <summary>
    /// No operations are added, so the base decides the result.
    /// </summary>
    public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
    {
        if (base.ExecuteOperation(operationImpl, index))
            return true;
        
        
        
        return false;
    }

    protected override bool GetValue(byte index, out object value)
    {
        if (base.GetValue(index, out value))
            return true;

        // Both members are references, so each is converted to API object data rather than
        // returned as the model object itself.
        if (Meta.OwnedDocument.Document.Match(index))
        {
            value = ObjectManager.GetApiObjectData(OwnedDocument.Document);
            return true;
        }
        if (Meta.OwnedDocument.DocumentOwner.Match(index))
        {
            value = ObjectManager.GetApiObjectData(OwnedDocument.DocumentOwner);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Both references are read-only at this level, so only indexes the base accepts succeed.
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
        // Only the two reference names queue an event here. Any other name is left to the base
        // call above.
        switch (propertyName)
        {
            case nameof (Welletec.Polynom.Api.IOwnedDocument.Document):
                EnqueuePropertyEvent(Meta.OwnedDocument.Document);
                break;
            case nameof (Welletec.Polynom.Api.IOwnedDocument.DocumentOwner):
                EnqueuePropertyEvent(Meta.OwnedDocument.DocumentOwner);
                break;
        }
    }
}
