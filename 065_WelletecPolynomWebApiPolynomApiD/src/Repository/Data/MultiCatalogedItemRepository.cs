/*
 * Repository over ClassifiableObject that adds only a public Logger holding the injected logger.
 * It declares no data operations of its own.
 */
using Microsoft.Extensions.Logging;
using Welletec.Polynom.Web.Api.Data.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Welletec.Polynom.Api;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data;

public class MultiCatalogedItemRepository(ILogger<MultiCatalogedItemRepository> logger, IPolynomApiMapper mapper, ISession session) :
    Repository<ClassifiableObject>(mapper, session)
{
    public ILogger<MultiCatalogedItemRepository> Logger { get; } = logger;
}
