/*
 * Looks up, lists, creates, deletes and edits measure units held in the session, wrapping each
 * body in Run and each write in Transaction as well. Id lookups build an identifier from the id
 * plus the MeasureUnit or MeasureEntity object type. A missing object raises
 * DataNotFoundException.MeasureUnit. Results are mapped to the repository's MeasureUnit type, and
 * the explicit interface members pass them through ToModel to produce the web MeasureUnit model.
 * The request-based UpdateAsync turns absent request fields into nulls for the wide UpdateAsync,
 * where null means leave unchanged.
 */
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Extensions;
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Measurement;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Exceptions;
using Microsoft.Extensions.Logging;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.MeasureUnit;
using IWebMeasureUnit = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Measurements.IMeasureUnit;
using WebMeasureUnit = Welletec.Polynom.Web.Api.Data.Models.Measurements.MeasureUnit;
using WebIdentifiableObjectType = Welletec.Polynom.Web.Api.Data.Interfaces.Enums.IdentifiableObjectType;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data;

public class MeasureUnitRepository(ILogger<MeasureUnitRepository> logger, IPolynomApiMapper mapper, ISession session) : Repository<NamedObject>(mapper, session), IMeasureUnitDataService
{
    private readonly ILogger<MeasureUnitRepository> logger = logger;

    public async Task<MeasureUnit> GetByIdAsync(int id, CancellationToken cancellationToken = default)
    {
        return await Run(() =>
        {
            // The null-coalescing throw turns a failed lookup into DataNotFoundException, so a
            // null is never handed to Map.
            var measureUnit = Session.Objects.Get<IMeasureUnit>(ApiObjectIdentifier.Create(id, ObjectType.MeasureUnit))
                              ?? throw DataNotFoundException.MeasureUnit();
            return Map<IMeasureUnit, MeasureUnit>(measureUnit);
        }, cancellationToken);
    }

    public async Task<MeasureUnit> GetByCodeAsync(string code, CancellationToken cancellationToken = default)
    {
        return await Run(() =>
        {
            // The lookup uses the unit's code string instead of its id. No match raises the same
            // not-found error as the id lookup.
            var measureUnit = Session.Objects.GetByCode<IMeasureUnit>(code) ?? throw DataNotFoundException.MeasureUnit();
            return Map<IMeasureUnit, MeasureUnit>(measureUnit);
        }, cancellationToken);
    }

    public async Task<IEnumerable<MeasureUnit>> GetUnitsByEntityIdAsync(int id, CancellationToken cancellationToken = default)
    {
        return await Run(() =>
        {
            // The owning entity is looked up by id, and if it is absent the measure-unit not-found
            // error is reported.
            var entity = Session.Objects.Get<IMeasureEntity>(ApiObjectIdentifier.Create(id, ObjectType.MeasureEntity))
                         ?? throw DataNotFoundException.MeasureUnit();
            // Units are mapped, then ordered by their mapped Name. Both steps are deferred and run
            // when the caller enumerates, for example in the ToList of the interface overload.
            return entity.Units
                .Select(c => Map<IMeasureUnit, MeasureUnit>(c))
                .OrderBy(c => c.Name);
        }, cancellationToken);
    }

    public async Task<MeasureUnit> CreateAsync(int entityId, CancellationToken cancellationToken = default)
    {
        return await Run(() =>
        {
            // Declared outside the transaction so that the unit created inside can be mapped after
            // the Transaction call returns. If the entity lookup throws, mapping is never reached.
            IMeasureUnit measureUnit = null;
            Transaction(Session, () =>
            {
                var entity = Session.Objects.Get<IMeasureEntity>(CreateIdentifier(entityId, ObjectType.MeasureEntity))
                             ?? throw DataNotFoundException.MeasureUnit();

                // The new unit is created under the entity with an empty string argument. Its
                // other values can be set afterwards through UpdateAsync.
                measureUnit = entity.CreateMeasureUnit(string.Empty);
            });
            return Map<IMeasureUnit, MeasureUnit>(measureUnit);
        });
    }

    public async Task DeleteAsync(int id, CancellationToken cancellationToken = default)
    {
        await Run(() =>
        {
            Transaction(Session, () =>
            {
                // The lookup and the Delete call sit inside the same Transaction callback. A
                // missing unit therefore throws before anything is deleted.
                var measureUnit = Session.Objects.Get<IMeasureUnit>(ApiObjectIdentifier.Create(id, ObjectType.MeasureUnit))
                                  ?? throw DataNotFoundException.MeasureUnit();
                measureUnit.Delete();
            });
        });
    }

    /// <summary>
    /// Performs a partial update in which every null argument leaves its property as it is, so no
    /// property can be set to null through this method. For example, name "Kilogram" with every
    /// other argument null changes only Name. The two doubles are nullable for the same reason and
    /// are unwrapped with a cast once checked.
    /// </summary>
    public async Task<MeasureUnit> UpdateAsync(int objectId, string name, string code, string designation,
                                               double? fromBasicFactor, double? fromBasicOffset, string codeOkei,
                                               string internationalDesignationOkei, string internationalLiteralDesignation,
                                               string literalDesignation, CancellationToken cancellationToken = default)
    {
        return await Run(() =>
        {
            MeasureUnit measureUnit = null;
            Transaction(Session, () =>
            {
                var unit = Session.Objects.Get<IMeasureUnit>(ApiObjectIdentifier.Create(objectId, ObjectType.MeasureUnit))
                                  ?? throw DataNotFoundException.MeasureUnit();
                if (name != null)
                {
                    unit.Name = name;
                }
                if (code != null)
                {
                    unit.Code = code;
                }
                if (designation != null)
                {
                    unit.Designation = designation;
                }
                if (fromBasicFactor != null)
                {
                    unit.FromBasicFactor = (double)fromBasicFactor;
                }
                if (fromBasicOffset != null)
                {
                    unit.FromBasicOffset = (double)fromBasicOffset;
                }
                if (codeOkei != null)
                {
                    unit.CodeOkei = codeOkei;
                }
                if (internationalDesignationOkei != null)
                {
                    unit.InternationalDesignationOkei = internationalDesignationOkei;
                }
                if (internationalLiteralDesignation != null)
                {
                    unit.InternationalLiteralDesignation = internationalLiteralDesignation;
                }
                if (literalDesignation != null)
                {
                    unit.LiteralDesignation = literalDesignation;
                }
                // Mapping happens inside the transaction after every assignment, so the returned
                // unit carries the new values.
                measureUnit = Map<IMeasureUnit, MeasureUnit>(unit);
            });
            return measureUnit;
        }, cancellationToken);
    }

    /// <summary>
    /// A null input yields null instead of being mapped, which lets the interface members below
    /// pass results straight through.
    /// </summary>
    private IWebMeasureUnit ToModel(MeasureUnit measureUnit) => measureUnit == null ? null : Map<MeasureUnit, WebMeasureUnit>(measureUnit);

    /// <inheritdoc />
    async Task<IWebMeasureUnit> IBaseMeasureUnitDataService.GetByIdAsync(int objectId, WebIdentifiableObjectType typeId, CancellationToken cancellationToken)
        => ToModel(await GetByIdAsync(objectId, cancellationToken));

    /// <inheritdoc />
    async Task<IWebMeasureUnit> IBaseMeasureUnitDataService.GetByCodeAsync(string code, CancellationToken cancellationToken)
        => ToModel(await GetByCodeAsync(code, cancellationToken));

    /// <inheritdoc />
    async Task<List<IWebMeasureUnit>> IBaseMeasureUnitDataService.GetUnitsByEntityIdAsync(int id, CancellationToken cancellationToken)
        => (await GetUnitsByEntityIdAsync(id, cancellationToken)).Select(ToModel).ToList();

    /// <inheritdoc />
    async Task<IWebMeasureUnit?> IMeasureUnitDataService.CreateAsync(int entityId, CancellationToken cancellationToken)
        => ToModel(await CreateAsync(entityId, cancellationToken));

    /// <inheritdoc />
    public async Task<IWebMeasureUnit> UpdateAsync(IUpdateMeasureUnitRequest request, CancellationToken cancellationToken = default)
    {
        // Only the fields the request carries are changed (see the overload above).
        return ToModel(await UpdateAsync(request.ObjectId,
            request.Name.HasValue ? request.Name.Value : null,
            request.Code.HasValue ? request.Code.Value : null,
            request.Designation.HasValue ? request.Designation.Value : null,
            request.FromBasicFactor.HasValue ? request.FromBasicFactor.Value : null,
            request.FromBasicOffset,
            request.CodeOkei.HasValue ? request.CodeOkei.Value : null,
            request.InternationalDesignationOkei.HasValue ? request.InternationalDesignationOkei.Value : null,
            request.InternationalLiteralDesignation.HasValue ? request.InternationalLiteralDesignation.Value : null,
            request.LiteralDesignation.HasValue ? request.LiteralDesignation.Value : null,
            cancellationToken));
    }
}
