namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

/// <summary>
/// A repository base that the measure repositories extend.
/// </summary>
public interface IBaseMeasureEntityRepository
{
}
