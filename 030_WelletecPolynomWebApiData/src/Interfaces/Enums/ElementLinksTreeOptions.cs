using System;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Enums
{
    /// <summary>
    /// Опции для дерева ссылочных элементов.
    /// </summary>
    [Flags]
    public enum ElementLinksTreeOptions
    {
        /// <summary>
        /// Default equals None, so the default tree is not a list view.
        /// </summary>
        None = 0,

        /// <summary>
        /// Получить сущность как сущность для представления в листовом виде, что бы бэку не считать дочерние узлы узлов не активных (т.е. не групп и не не исполнений).
        /// </summary>
        AsListView = 1,

        /// <summary>
        /// Параметры по умолчанию.
        /// </summary>
        Default = None,
    }
}
