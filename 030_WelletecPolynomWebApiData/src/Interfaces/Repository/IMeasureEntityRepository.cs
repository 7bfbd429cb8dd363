/*
 * Declares the write side of measure-entity storage, adding create, update and delete to the reads
 * inherited from IBaseMeasureEntityRepository.
 */
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Measurements;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.MeasureEntity;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

public interface IMeasureEntityRepository : IBaseMeasureEntityRepository
{
    /// <summary>
    /// No field values are passed here; UpdateAsync with an IUpdateMeasureEntityRequest is the
    /// member that carries them.
    /// </summary>
    Task<IMeasureEntity> CreateAsync(CancellationToken cancellationToken = default);
    Task<IMeasureEntity> UpdateAsync(IUpdateMeasureEntityRequest request, CancellationToken cancellationToken = default);
    Task DeleteAsync(IDeleteRequest request, CancellationToken cancellationToken = default);
}
