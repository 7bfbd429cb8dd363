using System;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Enums
{
    /// <summary>
    /// Опции для дерева определений ссылок.
    /// </summary>
    [Flags]
    public enum LinkDefClassificationTreeOptions
    {
        /// <summary>
        /// Default is 1: link definitions come as two ends, with no filter on compatibility
        /// conditions.
        /// </summary>
        None = 0,
        
        /// <summary>
        /// Отдать ссылки в виде двух концов.
        /// </summary>
        ShowLinkDefinitionEnds = 1,

        /// <summary>
        /// Отдать только те ссылки, которые имеют условия совместимости.
        /// </summary>
        ShowOnlyLinksWithCompatibilityConditions = 2,
        
        /// <summary>
        /// Параметры по умолчанию - определения ссылок в виде двух концов.
        /// </summary>
        Default = ShowLinkDefinitionEnds,
    }
}
