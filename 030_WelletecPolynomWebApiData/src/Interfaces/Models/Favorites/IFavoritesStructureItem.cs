using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Favorites;

/// <summary>
/// Интерфейс объекта, хранимого в домене избранного. Общий интерфейс для группы и каталога.
/// </summary>
public interface IFavoritesStructureItem : IBaseGroupOwner, IHaveIcon, IHaveAccessRight
{
}
