using System;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Enums
{
    /// <summary>
    /// Опции для дерева избранного.
    /// </summary>
    [Flags]
    public enum FavoritesTreeOptions
    {
        /// <summary>
        /// Default equals ShowFavorites, so the default tree shows favorites only.
        /// </summary>
        None = 0,
        
        /// <summary>
        /// Только избранные сущности
        /// </summary>
        ShowFavorites = 1,
        
        /// <summary>
        /// Параметры по умолчанию.
        /// </summary>
        Default = ShowFavorites,
    }
}
