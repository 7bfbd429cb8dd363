namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

/// <summary>
/// A client proxy service of the Web API.
/// </summary>
public interface IDataService
{
}

/// <summary>
/// A client proxy service for the objects of one kind.
/// </summary>
public interface IDataService<TEntity> : IDataService
{
}
