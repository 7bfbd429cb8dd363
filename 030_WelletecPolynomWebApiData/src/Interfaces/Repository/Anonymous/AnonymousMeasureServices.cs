using Welletec.Polynom.Web.Api.Data.Interfaces.Repository.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository.Anonymous;

// The measure services open without sign-in: they only read.

public interface IAnonymousMeasureEntityDataService : IBaseMeasureEntityDataService
{
}

public interface IAnonymousMeasureUnitDataService : IBaseMeasureUnitDataService
{
}

public interface IAnonymousMeasureDataService : IBaseMeasureDataService
{
}

public interface IAnonymousMeasureEntityRepository : IBaseMeasureEntityRepository
{
}

public interface IAnonymousMeasureUnitRepository : IBaseMeasureUnitRepository
{
}

public interface IAnonymousMeasureRepository : IRepository
{
}
