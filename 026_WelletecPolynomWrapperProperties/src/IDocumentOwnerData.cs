/*
 * Declares a document owner, the counterpart of IDocumentData.DocumentOwner: Document lists owned
 * documents, OwnedDocumentData lists the IOwnedDocumentData links, and the trio is keyed by the
 * document.
 */
namespace Welletec.Polynom.Wrapper.Properties;

using System;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Interfaces;

/// <summary>
/// Public interface for 'IDocumentOwnerData'.
/// </summary>
public interface IDocumentOwnerData : System.IEquatable<Welletec.Polynom.Engine.Common.Interfaces.IIdentificable>, 
Welletec.Polynom.Wrapper.Common.IAbleToHaveIdData, ICoreObject, Welletec.Polynom.Engine.Core.Interfaces.IAccessControlObject
{        
    public ICoreObjectWrapperCollection<IDocumentData> Document { get; }

    /// <summary>
    /// Ensure and Get return the link object rather than the document, while Remove reports its
    /// outcome as a bool.
    /// </summary>
    public IOwnedDocumentData EnsureRoleDocument(IDocumentData obj);

    public IOwnedDocumentData GetRoleDocument(IDocumentData obj);

    public bool RemoveRoleDocument(IDocumentData obj);

    public ICoreObjectWrapperCollection<IOwnedDocumentData> OwnedDocumentData { get; }
}
