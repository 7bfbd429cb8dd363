/*
 * Builds an anonymous API object for a storage chosen by display name or by id. Both paths fetch
 * the storage definitions from PolynomApi, find the match and throw BadRequestException when there
 * is none. The id path then builds a session definition whose connection uses the configured API
 * server address and port. It wraps that definition with the mapper, the service provider and the
 * events hub resolved from it. Each call returns a new AnonymousPolynomApi and keeps no reference
 * to it, so disposing it is up to the caller.
 */
using Welletec.Polynom.Api;
using Welletec.Polynom.Tools.Config;
using AutoMapper;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Welletec.Polynom.Web.Api.Core;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.Login;
using Welletec.Polynom.Web.Exceptions;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Polynom.Web.Localization.Resources;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource
{
    public class AnonymousPolynomApiService : IAnonymousPolynomApiService
    {
        private readonly IMapper mapper;
        private readonly IServiceProvider services;
        private readonly ILogger<AnonymousPolynomApiService> logger;

        public AnonymousPolynomApiService(IMapper mapper,
            IServiceProvider services,
            ILogger<AnonymousPolynomApiService> logger)
        {
            this.mapper = mapper;
            this.services = services;
            this.logger = logger;
        }

        /// <summary>
        /// Анонимный API хранилища с указанным отображаемым именем.
        /// </summary>
        public IAnonymousPolynomApi GetApi(string storageName)
        {
            // The name is matched case-insensitively and the first match wins; the definitions are
            // then fetched a second time by the id overload. GetAwaiter().GetResult() blocks and
            // rethrows the original exception rather than an AggregateException.
            var storageId = PolynomApi.GetStorageDefinitionsAsync(CancellationToken.None).GetAwaiter().GetResult()
                .FirstOrDefault(c => string.Equals(c.DisplayName, storageName, StringComparison.OrdinalIgnoreCase))
                ?.StorageId ?? throw new BadRequestException(ErrorStrings.StorageNotFound);
            return GetApi(storageId).GetAwaiter().GetResult();
        }

        public async Task<IAnonymousPolynomApi> GetApi(Guid? storageId, CancellationToken cancellationToken = default)
        {
            try
            {
                var storages = await PolynomApi.GetStorageDefinitionsAsync(cancellationToken);

                // Logs the full list of storage names and ids on every call.
                logger.LogInformation($"In anonymous polynom api service:\r\nstorageId: {storageId}\r\nstorages:\r\n{String.Join("\r\n", storages.Select(c => $"{c.DisplayName}; {c.StorageId}"))}");

                // An id with no matching definition ends here with BadRequestException, before any
                // API object is made.
                var storageDefinition = storages.FirstOrDefault(c => c.StorageId == storageId) ?? throw new BadRequestException(ErrorStrings.StorageNotFound);
                var definition = new SessionDefinition()
                {
                    StorageId = storageDefinition.StorageId,
                    DisplayName = storageDefinition.DisplayName,
                    Connection = new ConnectionDto()
                    {
                        Name = "Anonymous Session",
                        Address = ApiServerConfiguration.Address,
                        Port = ApiServerConfiguration.Port,
                    }
                };

                return new AnonymousPolynomApi(
                    definition,
                    mapper,
                    services,
                    services.GetRequiredService<IPolynomApiEventsHub>());
            }
            catch (Exception ex)
            {
                // Every failure, including the not-found BadRequestException, is logged and then
                // rethrown with `throw;`, which keeps the original stack trace.
                logger.LogError(ex, "GetApi");
                throw;
            }
        }
    }
}
