/*
 * Declares a document that combines serial numbering, file ownership, property ownership, value
 * owning, favorites and classification capabilities. Its own members add a creation timestamp and
 * a relation to document owners, expressed as IOwnedDocumentData links with an Ensure/Get/Remove
 * trio keyed by the owner.
 */
namespace Welletec.Polynom.Wrapper.Properties;

using System;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Interfaces;

/// <summary>
/// Public interface for 'IDocumentData'.
/// </summary>
public interface IDocumentData : System.IEquatable<Welletec.Polynom.Engine.Common.Interfaces.IIdentificable>, 
ISerialNumberOwnerData, IApplicableApiObjectData, Welletec.Polynom.Wrapper.Common.IAbleToHaveIdData, 
Welletec.Polynom.Wrapper.Common.ILocationableObjectData, IAbleToHaveUniqueIdData, Welletec.Polynom.Wrapper.Common.IAbleToHaveNameData, 
Welletec.Polynom.Wrapper.Security.IAbleToBeRecentData, IFilesOwnerData, IGroupPropertyOwnerData, 
Welletec.Polynom.Wrapper.Common.IAbleToHaveDescriptionData, IPropertyOwnerData, IPropertyValueOwnerData, 
ICustomPropertyValueOwnerData, IAbleToBeFavoriteData, IClassificationItemData, ICoreObject, 
Welletec.Polynom.Engine.Core.Interfaces.IAccessControlObject
{        
    /// <summary>
    /// Plain settable System.DateTime; this contract does not fix it once set.
    /// </summary>
    public System.DateTime DateOfCreation { get; set; }

    public ICoreObjectWrapperCollection<IDocumentOwnerData> DocumentOwner { get; }

    /// <summary>
    /// Returns the same IOwnedDocumentData link type that IDocumentOwnerData returns from
    /// EnsureRoleDocument, so both sides describe one relation.
    /// </summary>
    public IOwnedDocumentData EnsureRoleDocumentOwner(IDocumentOwnerData obj);

    public IOwnedDocumentData GetRoleDocumentOwner(IDocumentOwnerData obj);

    public bool RemoveRoleDocumentOwner(IDocumentOwnerData obj);

    public ICoreObjectWrapperCollection<IOwnedDocumentData> OwnedDocumentData { get; }
}
