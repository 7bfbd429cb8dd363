namespace Welletec.Polynom.Web.Api.Data.Interfaces.Responses.AllPartSize;

/// <summary>
/// Returned by the all part sizes service; no model of it stands in the tree.
/// </summary>
public interface IGetAllPartSizesObjectInfo
{
}
