namespace Welletec.Polynom.Engine.Orm.Interfaces;

/// <summary>
/// What a column belongs to (a table or a view): it lends the column its driver and its full name.
/// </summary>
public interface IColumnOwnership : IRelationalElement, IColumnSource
{
}
