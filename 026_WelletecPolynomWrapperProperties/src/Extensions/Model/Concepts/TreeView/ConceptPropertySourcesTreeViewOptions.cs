using System;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.TreeView
{
    /// <summary>
    /// Опции репозитария понятий.
    /// </summary>
    [Flags]
    public enum ConceptPropertySourcesTreeViewOptions : uint
    {
        /// <summary>
        /// Нет
        /// </summary>
        None = 0,

        /// <summary>
        /// Все
        /// </summary>
        Full = 1,

        /// <summary>
        /// Отображать понятия с наследованием.
        /// </summary>
        ShowInheritedConceptPropertySources = 2,

        /// <summary>
        /// Отображать типы колонок табличной формы.
        /// </summary>
        ShowTablePropertyDefinitionColumns = 4,

        /// <summary>
        /// Запрашиваемый вид отображения типов достоинств понятий: true - список, false - дерево.
        /// </summary>
        AsListView = 8,

        /// <summary>
        /// Опции по умполчанию.
        /// </summary>
        Default = None
    }
}
