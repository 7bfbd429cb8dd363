/*
 * Composes twelve capability contracts into the element contract and adds a getter for the
 * wrapper-layer element. The contracts cover group property ownership, documents, serial numbers,
 * unique ids, recent and favorite marks, links and element factory location.
 */
using System.CodeDom.Compiler;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// IPropertyOwnerImpl and ILocateableApiObjectImpl also arrive through IGroupPropertyOwnerImpl and
/// ILinkableImpl. Listing them again does not change the members an implementer must supply.
/// </summary>
internal interface IElementImpl : IGroupPropertyOwnerImpl, IPropertyOwnerImpl, IDeleteableApiObjectImpl, IDocumentOwnerImpl, ISerialNumberOwnerImpl, IApplicableApiObjectImpl, IAbleToHaveUniqueIdImpl, IAbleToBeRecentImpl, IAbleToBeFavoriteImpl, ILinkableImpl, ILocateableApiObjectImpl, IAbleToHaveElementFactoryLocationImpl
{
    IElement Element { get; }
}
