using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IDocument.
/// </summary>
internal interface IDocumentImpl : IGroupPropertyOwnerImpl, IPropertyValueOwnerImpl, IAbleToHaveIdImpl, IBaseGroupMemberImpl, IDeleteableApiObjectImpl, ILocateableApiObjectImpl, ISerialNumberOwnerImpl, IApplicableApiObjectImpl, IAbleToHaveUniqueIdImpl, IAbleToBeFavoriteImpl, IFilesOwnerImpl, IAbleToBeRecentImpl
{
    IDocument Document { get; }
}
