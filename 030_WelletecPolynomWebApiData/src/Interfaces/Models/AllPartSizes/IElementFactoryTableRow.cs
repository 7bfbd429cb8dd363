namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.AllPartSizes;

/// <summary>
/// Named by the data service interfaces; no model of it stands in the tree.
/// </summary>
public interface IElementFactoryTableRow
{
}
