#nullable disable

using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing.TreeView
{
    /// <summary>
    /// Опции представления дерева усвоений понятий.
    /// </summary>
    public enum AppointingTreeViewOptions : uint
    {
        /// <summary>
        /// Нативные усваивания.
        /// </summary>
        Native = 0,

        /// <summary>
        /// Все нативные усваивания.
        /// </summary>
        AllNative = 1,

        /// <summary>
        /// Взаимные усваивания.
        /// </summary>
        Overlapped = 2,

        /// <summary>
        /// Действующие усваивания, то есть с учётом усвоенных понятий.
        /// </summary>
        Effective = 3
    };
}
