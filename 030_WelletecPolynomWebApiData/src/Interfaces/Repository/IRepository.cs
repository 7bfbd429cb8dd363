namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

/// <summary>
/// A repository of the data source.
/// </summary>
public interface IRepository
{
}

/// <summary>
/// A repository of the objects of one kind.
/// </summary>
public interface IRepository<TEntity> : IRepository
{
}

/// <summary>
/// A repository that gets one object of its kind by identifier.
/// </summary>
public interface IBaseRepository<TEntity> : IRepository<TEntity>
{
}
