using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Measurement;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Exceptions;
using Microsoft.Extensions.Logging;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data;

/// <summary>
/// Reads, creates, updates and deletes units of measure; every change runs inside Transaction so a
/// thrown lookup failure leaves nothing half-written.
/// </summary>
public class MeasureUnitRepository(ILogger<MeasureUnitRepository> logger, IPolynomApiMapper mapper, ISession session) : Web.Api.Data.Repository.Repository<NamedObject>(mapper, session), IMeasureUnitRepository
{
    private readonly ILogger<MeasureUnitRepository> logger = logger;

    public async Task<MeasureUnit> GetByIdAsync(int id, CancellationToken cancellationToken = default)
    {
        return await Run(() =>
        {
            // A missing unit surfaces as DataNotFoundException rather than a null result.
            var measureUnit = Session.Objects.Get<IMeasureUnit>(ApiObjectIdentifier.Create(id, ObjectType.MeasureUnit))
                              ?? throw DataNotFoundException.MeasureUnit();
            return Map<IMeasureUnit, MeasureUnit>(measureUnit);
        }, cancellationToken);
    }

    public async Task<MeasureUnit> GetByCodeAsync(string code, CancellationToken cancellationToken = default)
    {
        return await Run(() =>
        {
            // The lookup is by code, not id; a code that matches nothing throws the same not-found
            // error as a bad id.
            var measureUnit = Session.Objects.GetByCode<IMeasureUnit>(code) ?? throw DataNotFoundException.MeasureUnit();
            return Map<IMeasureUnit, MeasureUnit>(measureUnit);
        }, cancellationToken);
    }

    public async Task<IEnumerable<MeasureUnit>> GetUnitsByEntityIdAsync(int id, CancellationToken cancellationToken = default)
    {
        return await Run(() =>
        {
            // A missing quantity throws the unit not-found error, not a quantity-specific one.
            var entity = Session.Objects.Get<IMeasureEntity>(ApiObjectIdentifier.Create(id, ObjectType.MeasureEntity))
                         ?? throw DataNotFoundException.MeasureUnit();
            return entity.Units
                .Select(c => Map<IMeasureUnit, MeasureUnit>(c))
                .OrderBy(c => c.Name);
        }, cancellationToken);
    }

    public async Task<MeasureUnit> CreateAsync(int entityId, CancellationToken cancellationToken = default)
    {
        return await Run(() =>
        {
            // Assigned inside the transaction delegate and read after it returns, so mapping
            // happens only once the transaction has finished.
            IMeasureUnit measureUnit = null;
            // The owning quantity must exist; the new unit is created through it and so belongs to
            // it.
            Transaction(Session, () =>
            {
                var entity = Session.Objects.Get<IMeasureEntity>(CreateIdentifier(entityId, ObjectType.MeasureEntity))
                             ?? throw DataNotFoundException.MeasureUnit();

                measureUnit = entity.CreateMeasureUnit();
            });
            // Unlike the other methods, the cancellation token is not passed to Run here.
            return Map<IMeasureUnit, MeasureUnit>(measureUnit);
        });
    }

    public async Task DeleteAsync(int id, CancellationToken cancellationToken = default)
    {
        await Run(() =>
        {
            // Deletion runs in a transaction; an unknown id throws before Delete is called.
            Transaction(Session, () =>
            {
                var measureUnit = Session.Objects.Get<IMeasureUnit>(ApiObjectIdentifier.Create(id, ObjectType.MeasureUnit))
                                  ?? throw DataNotFoundException.MeasureUnit();
                measureUnit.Delete();
            });
        });
    }

    /// <summary>
    /// Partial update: every argument left null keeps the stored value, so a field cannot be
    /// cleared to null through this method.
    /// </summary>
    public async Task<MeasureUnit> UpdateAsync(int objectId, string name, string code, string designation,
                                               double? fromBasicFactor, double? fromBasicOffset, string codeOkei,
                                               string internationalDesignationOkei, string internationalLiteralDesignation,
                                               string literalDesignation, CancellationToken cancellationToken = default)
    {
        return await Run(() =>
        {
            MeasureUnit measureUnit = null;
            // All assignments share one transaction, so either every supplied field is written or
            // none is.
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
                // Nullable numbers distinguish "not supplied" from zero; passing 0 does set the
                // factor or offset to 0.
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
                // Mapped inside the transaction so the result reflects the values just assigned.
                measureUnit = Map<IMeasureUnit, MeasureUnit>(unit);
            });
            return measureUnit;
        }, cancellationToken);
    }
}
