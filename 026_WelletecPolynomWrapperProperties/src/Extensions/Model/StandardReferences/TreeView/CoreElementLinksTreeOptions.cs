using System;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.TreeView
{
    /// <summary>
    /// Настройки для представления дерева основных элементов.
    /// </summary>
    [Flags]
    public enum CoreElementLinksTreeOptions
    {
        /// <summary>
        /// Без опций.
        /// </summary>
        None = 0,

        /// <summary>
        /// В виде плоского просмотра.
        /// </summary>
        AsListView = 1,

        /// <summary>
        /// Представление по умолчанию.
        /// </summary>
        Default = None
    }
}
