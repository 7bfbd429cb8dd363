/*
 * Adds create, update and delete for measure units to the reads inherited from
 * IBaseMeasureUnitRepository.
 */
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Measurements;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.MeasureUnit;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

public interface IMeasureUnitRepository : IBaseMeasureUnitRepository
{
    /// <summary>
    /// A unit is created for the measure entity given by entityId, and no other unit data is
    /// passed.
    /// </summary>
    Task<IMeasureUnit> CreateAsync(int entityId, CancellationToken cancellationToken = default);
    Task<IMeasureUnit> UpdateAsync(IUpdateMeasureUnitRequest request, CancellationToken cancellationToken = default);
    Task DeleteAsync(int id, CancellationToken cancellationToken = default);
}
