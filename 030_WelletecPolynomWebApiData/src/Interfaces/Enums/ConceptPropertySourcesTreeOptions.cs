using System;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Enums
{
    /// <summary>
    /// Опции для дерева источников свойств понятий.
    /// </summary>
    [Flags]
    public enum ConceptPropertySourcesTreeOptions
    {
        /// <summary>
        /// Default equals None, i.e. zero, yet per its summary it returns all nested and inherited
        /// sources; check how a zero value is read.
        /// </summary>
        None = 0,

        /// <summary>
        /// Получить свойства унаследованных понятий.
        /// </summary>
        ShowInheritedConceptPropertySources = 1,

        /// <summary>
        /// Получить вложенные источники свойств контрактов.
        /// </summary>
        ShowNestedContractPropertySources = 2,

        /// <summary>
        /// Получить как сущность для представления в листовом виде, что бы бэку не считать дочерние узлы узлов не явлющихся группами.
        /// </summary>
        AsListView = 4,

        /// <summary>
        /// Параметры по умолчанию, получатся все вложенные и унаследованные источники свойств.
        /// </summary>
        Default = None,
    }
}
