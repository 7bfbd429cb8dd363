/*
 * Makes the favorites catalog a base catalog, a favorites structure item and a property owner
 * scope, with a getter for its wrapper-layer catalog.
 */
using System.CodeDom.Compiler;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

internal interface IFavoritesCatalogImpl : IBaseCatalogImpl, IFavoritesStructureItemImpl, IPropertyOwnerScopeImpl
{
    IFavoritesCatalog FavoritesCatalog
    {
        get;
    }
}
