/*
 * Contract for the stored, removable model object that holds a favorites catalog's data.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Security.Extensions.Model.Favorites;

public interface IFavoritesCatalogFromSecurity : IModelObject, IStoreable, IAbleToDie
{
    IFavoritesCatalogFromSecurityData Data { get; }
}
