/*
 * Reads the property definition catalog from the Polynom API session in one of three ways: by a
 * Guid string, by an id and type pair, or as the session's root catalog. Each method maps the
 * catalog to PropertyDefinitionCatalog with the base class's Map inside Run, then converts it to
 * the web model with PropertyModels.ToCatalog. Nothing here changes the session, so no transaction
 * is used. The id and root lookups also fill IconCode from the session object; the Guid lookup
 * does not.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.Extensions.Logging;

using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Mapping.Profile;
using PropertyDefinitionCatalog = Welletec.Polynom.Web.Api.Data.Classification.PropertyDefinitionCatalog;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Welletec.Polynom.Web.Exceptions;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data
{
    /// <summary>
    /// Репозиторий Polynom API для каталога определений свойств.
    /// </summary>
    public class PropertyDefinitionCatalogRepository : Repository<NamedObject>, IPropertyDefinitionCatalogDataService
    {
        /// <summary>
        /// Логгер.
        /// </summary>
        public ILogger<PropertyDefinitionCatalogRepository> Logger { get; }

        /// <summary>
        /// Создает новый экземпляр класса <see cref="PropertyDefinitionCatalogRepository"/>
        /// </summary>
        /// <param name="mapper"> Маппер данных Polynom API </param>
        /// <param name="session"> Сессия Polynom API. </param>
        public PropertyDefinitionCatalogRepository(ILogger<PropertyDefinitionCatalogRepository> logger, IPolynomApiMapper mapper, ISession session)
            : base(mapper, session)
        {
            Logger = logger;
        }

        //
        // IPropertyDefinitionCatalogRepository Members
        //

        /// <inheritdoc cref="IPropertyDefinitionCatalogRepository.GetByUidAsync"/>
        public async Task<IPropertyDefinitionCatalog?> GetByUidAsync(string uid, CancellationToken cancellationToken = default)
        {
            PropertyDefinitionCatalog result = null;

            result = await Run(() =>
            {
                // Guid.Parse throws before any lookup: FormatException for a malformed string,
                // ArgumentNullException for null.
                Guid uidGuid = Guid.Parse(uid);
                IPropDefCatalog propertyDefinitionCatalog = Session.Objects.Get<IPropDefCatalog>(uidGuid);

                // A missing catalog throws a plain DataNotFoundException, not one of its named
                // factory methods.
                if (propertyDefinitionCatalog == null)
                {
                    throw new DataNotFoundException();
                }

                return Map<IPropDefCatalog, PropertyDefinitionCatalog>(propertyDefinitionCatalog);
            }, cancellationToken);

            return PropertyModels.ToCatalog(result);
        }

        /// <inheritdoc />
        public async Task<IPropertyDefinitionCatalog> GetByIdAsync(IGetByIdRequest request, CancellationToken cancellationToken = default)
        {
            var result = await Run(() =>
            {
                // The identifier is built from the request's ObjectId and its TypeId cast to int,
                // so the caller's type decides what is looked up.
                var catalog = Session.Objects.Get<IPropDefCatalog>(CreateIdentifier(request.ObjectId, (int)request.TypeId)) ?? throw new DataNotFoundException();
                var mappedCatalog = Map<IPropDefCatalog, PropertyDefinitionCatalog>(catalog);
                // IconCode is filled from the session object after mapping, here and in GetAsync.
                mappedCatalog.IconCode = Mapper.MapIconCode(catalog);
                return mappedCatalog;
            }, cancellationToken);

            return PropertyModels.ToCatalog(result);
        }

        public async Task<IPropertyDefinitionCatalog?> GetAsync(CancellationToken cancellationToken = default)
        {
            PropertyDefinitionCatalog result = null;

            result = await Run(() =>
            {
                // No id is needed: the root catalog is taken straight from Session.Objects.
                IPropDefCatalog catalog = Session.Objects.PropDefCatalog;
                PropertyDefinitionCatalog mappedCatalog = Map<IPropDefCatalog, PropertyDefinitionCatalog>(catalog);
                mappedCatalog.IconCode = Mapper.MapIconCode(catalog);

                return mappedCatalog;
            }, cancellationToken);

            return PropertyModels.ToCatalog(result);
        }
    }
}
