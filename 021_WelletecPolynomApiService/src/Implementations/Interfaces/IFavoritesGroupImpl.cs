/*
 * Makes a favorites group a deletable base group, a favorites structure item and a property owner
 * scope, with a getter for its wrapper-layer group.
 */
using System.CodeDom.Compiler;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

internal interface IFavoritesGroupImpl : IBaseGroupImpl, IDeleteableApiObjectImpl, IFavoritesStructureItemImpl, IPropertyOwnerScopeImpl
{
    IFavoritesGroup FavoritesGroup
    {
        get;
    }
}
