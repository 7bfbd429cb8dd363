/*
 * Flags for the formula tree. Default (1) shows formulas without a counter.
 */
namespace Welletec.Polynom.Web.Api.Data.Tree;

[Flags]
public enum FormulaTreeOptions
{
    None = 0,

    ShowFormulas = 1 << 0,
    ShowCounter = 1 << 1,

    Default = ShowFormulas
}
