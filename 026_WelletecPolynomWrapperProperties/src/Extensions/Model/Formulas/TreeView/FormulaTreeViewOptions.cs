/*
 * Flags for a formula tree view; Default turns on only ShowFormulas.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.TreeView
{
    using System;

    [Flags]
    public enum FormulaTreeViewOptions
    {
        None = 0,
        ShowFormulas = 1 << 0,

        Default = ShowFormulas,
    }
}
