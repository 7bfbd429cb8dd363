/*
 * Loads a single contract by identifier from the Polynom API session. The lookup goes through
 * BaseRepository, and the mapper copies the API contract onto the result.
 */
using Microsoft.Extensions.Logging;
using Welletec.Polynom.Web.Api.Data.Definition;
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Welletec.Polynom.Api;
using System.Diagnostics.CodeAnalysis;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data
{
    public class ContractRepository: BaseRepository<Contract>
    {
        public ILogger<ContractRepository> Logger { get; }
        public ContractRepository(ILogger<ContractRepository> logger, IPolynomApiMapper mapper, ISession session) : base(mapper, session)
        {
            Logger = logger;
        }

        public override async Task<Contract> GetByIdAsync([NotNull] IIdentifiableObject identifier, CancellationToken cancellationToken = default)
        {
            // The callback passed to GetByIdentifierAsync maps the API contract onto the
            // destination with Mapper.Map(source, destination). ConceptRepository passes an empty
            // callback here instead.
            return await GetByIdentifierAsync<IContract>(identifier, (source, destination) => Mapper.Map(source, destination), cancellationToken);
        }
    }
}
