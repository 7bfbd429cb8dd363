/*
 * Specializes the tree contract for favorites and exposes the wrapper-layer favorites tree through
 * a getter.
 */
using System.CodeDom.Compiler;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

internal interface IFavoritesTreeImpl : ITreeImpl
{
    IFavoritesTree FavoritesTree { get; }
}
