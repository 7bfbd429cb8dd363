/*
 * Serves as the common base of the favorites catalog and group, extending the base group owner
 * contract with a getter for the wrapper-layer favorites structure item.
 */
using System.CodeDom.Compiler;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

internal interface IFavoritesStructureItemImpl : IBaseGroupOwnerImpl
{
    IFavoritesStructureItem FavoritesStructureItem
    {
        get;
    }
}
