using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Measurements;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository.Base;

/// <summary>
/// Units of measure. Lookup by id also needs the object type, so the same numeric id can only be
/// resolved together with its IdentifiableObjectType. GetUnitsByEntityIdAsync lists the units that
/// belong to one base quantity, given that quantity's id.
/// </summary>
public interface IBaseMeasureUnitDataService : IDataService<INamedObject>
{
    /// <summary>
    /// Получить единицу измерения по идентификатору.
    /// </summary>
    /// <param name="objectId">Идентификатор.</param>
    /// <param name="typeId">Тип объекта.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    Task<IMeasureUnit> GetByIdAsync(int objectId, IdentifiableObjectType typeId, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получить единицу измерения по коду.
    /// </summary>
    /// <param name="code">Код единицы измерения.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    Task<IMeasureUnit> GetByCodeAsync(string code, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получить единицы измерения базовой величины по идентификатору.
    /// </summary>
    /// <param name="id">Идентификатор.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    Task<List<IMeasureUnit>> GetUnitsByEntityIdAsync(int id, CancellationToken cancellationToken = default);
}
