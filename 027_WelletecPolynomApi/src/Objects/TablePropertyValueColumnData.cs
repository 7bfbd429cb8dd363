/*
 * Plain settable holder for a table column's formula, measure unit, width and null-override flag.
 */
namespace Welletec.Polynom.Api.Objects;

internal class TablePropertyValueColumnData : ITablePropertyValueColumnData
{
    public IFormula Formula { get; set; }
    public IMeasureUnit MeasureUnit { get; set; }
    public int Width { get; set; }
    public bool IsFormulaOverriddenByNull { get; set; }
}
