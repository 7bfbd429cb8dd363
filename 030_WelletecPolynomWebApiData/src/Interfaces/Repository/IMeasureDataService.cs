using Welletec.Polynom.Web.Api.Data.Interfaces.Repository.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

/// <summary>
/// Client proxy service for the measures of a signed-in user.
/// </summary>
public interface IMeasureDataService : IBaseMeasureDataService
{
}
