/*
 * Reads, creates, edits and deletes element catalogs that hang under references in a Polynom API
 * session. Lookups go through Session.Objects.Get and throw DataNotFoundException when the catalog
 * or reference is missing. Each found ICatalog is mapped to ElementCatalog and then given a path
 * and an icon code. The path consists of the catalog's reference alone. The explicit
 * IElementCatalogDataService members wrap these methods and turn their results into web models
 * with ToModel, and writes run inside Repository.Transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Welletec.Polynom.Web.Exceptions;
using Microsoft.Extensions.Logging;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Element;
using IWebElementCatalog = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification.IElementCatalog;
using IWebIdentifiable = Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base.IIdentifiableObject;
using IdentifiableObject = Welletec.Polynom.Web.Api.Data.Base.IdentifiableObject;
using IdentifiableObjectType = Welletec.Polynom.Web.Api.Data.Base.IdentifiableObjectType;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data
{
    public class ElementCatalogRepository : LocateableObjectRepository<ElementCatalog>, IElementCatalogDataService
    {
        public ILogger<ElementCatalogRepository> Logger { get; }

        public ElementCatalogRepository(ILogger<ElementCatalogRepository> logger,
            IPolynomApiMapper mapper, ISession session) : base(mapper, session)
        {
            Logger = logger;
        }
        /// <summary>
        /// The path always has exactly one entry, the reference that holds the catalog.
        /// </summary>
        public static List<Web.Api.Data.Base.NamedObject> GetPath(ICatalog catalog, IPolynomApiMapper mapper)
            => mapper.Map(new List<IApiObject>
            {
                catalog.Reference
            });
        /// <summary>
        /// Combines the generic mapping with the field fill below; GetByReferenceAsync, CreateAsync
        /// and EditAsync return their results through it.
        /// </summary>
        private ElementCatalog Map(ICatalog catalog)
        {
            var result = Mapper.Map<ICatalog, ElementCatalog>(catalog);
            Map(catalog, result);
            return result;
        }

        /// <summary>
        /// Sets the fields the generic mapping leaves out, the one-entry path and the icon code.
        /// </summary>
        private void Map(ICatalog source, ElementCatalog destination)
        {
            destination.Path = GetPath(source, Mapper);
            destination.IconCode = Mapper.MapIconCode(source);
        }
        public override async Task<ElementCatalog> GetByLocationAsync(string location,
            CancellationToken cancellationToken = default) =>
            await GetLocateableObjectAsync<ICatalog>(location, Map, cancellationToken);

        public override async Task<ElementCatalog> GetByIdAsync(IIdentifiableObject identifier,
            CancellationToken cancellationToken = default) => await GetByIdentifierAsync<ICatalog>(identifier, Map,
            cancellationToken);

        public async Task<ElementCatalog> GetByUidAsync(string uid, CancellationToken cancellationToken = default)
            => await Run(() =>
            {
                // Guid.Parse throws FormatException for a malformed uid.
                var id = Guid.Parse(uid);
                var catalog = Session.Objects.Get<ICatalog>(id);
                // A missing catalog throws the plain DataNotFoundException without a specific
                // kind.
                if (catalog == null) throw new DataNotFoundException();
                var result = Map<ICatalog, ElementCatalog>(catalog);
                Map(catalog, result);
                return result;
            }, cancellationToken);

        public async Task<IReadOnlyList<ElementCatalog>>
        GetByReferenceAsync(int referenceId, CancellationToken cancellationToken = default)
            => await Run(() =>
            {
                var refer = Session.Objects.Get<IReference>(
                    CreateIdentifier(referenceId, Web.Api.Data.Base.IdentifiableObjectType.Reference));
                // A missing reference throws, while a reference whose Catalogs is null gives an
                // empty list.
                if (refer == null) throw DataNotFoundException.Reference();
                if (refer.Catalogs == null) return new List<ElementCatalog>();
                return refer.Catalogs.Select(Map).ToList();
            }, cancellationToken);

        public async Task<ElementCatalog> CreateAsync(int referenceId, string name,
            CancellationToken cancellationToken = default)
            => await Run(() =>
            {
                var reference = Session.Objects.Get<IReference>(CreateIdentifier(referenceId,
                    Web.Api.Data.Base.IdentifiableObjectType.Reference));

                if (reference == null) throw DataNotFoundException.Reference();

                // Only the creation runs in the transaction; the new catalog is mapped after it.
                var catalog = Repository.Transaction(Session, () => reference.CreateCatalog(name));

                return Map(catalog);
            }, cancellationToken);

        public async Task DeleteAsync(int elementCatalogId, CancellationToken cancellationToken = default)
            => await Run(() =>
            {
                var elementCatalogToDelete =
                    Session.Objects.Get<ICatalog>(CreateIdentifier(elementCatalogId,
                        Web.Api.Data.Base.IdentifiableObjectType.Catalog));

                if (elementCatalogToDelete == null) throw DataNotFoundException.ElementCatalog();

                // This call passes the token on to the transaction as well as to Run.
                Repository.Transaction(Session, () => elementCatalogToDelete.Delete(), cancellationToken);
            }, cancellationToken);

        /// <summary>
        /// Changes only the fields the caller has set: a non-empty name, a non-null description, a
        /// non-zero icon code and an IsEntry with a value.
        /// </summary>
        public async Task<ElementCatalog> EditAsync(ElementCatalog elementCatalog,
            CancellationToken cancellationToken = default)
            => await Run(() =>
            {
                var apiElementCatalog =
                    Session.Objects.Get<ICatalog>(CreateIdentifier(elementCatalog.ObjectId,
                        Web.Api.Data.Base.IdentifiableObjectType.Catalog));

                if (apiElementCatalog == null) throw DataNotFoundException.ElementCatalog();

                Repository.Transaction(Session, () =>
                {
                    // An empty name leaves the current one, which is how an unset Name from
                    // UpdateAsync, sent as string.Empty, has no effect.
                    if (!string.IsNullOrEmpty(elementCatalog.Name))
                        apiElementCatalog.Name = elementCatalog.Name;
                    // Null leaves the description unchanged, while an empty string overwrites it
                    // with an empty value; the catalog must implement IAbleToHaveRtfDescription or
                    // the cast throws.
                    if (elementCatalog.Description != null)
                        ((IAbleToHaveRtfDescription)apiElementCatalog).Description.Value = elementCatalog.Description;
                    // An icon code of 0 means unset, so this method cannot set the icon code to 0.
                    if (elementCatalog.IconCode != 0)
                        apiElementCatalog.IconCode = elementCatalog.IconCode;
                    if (elementCatalog.IsEntry.HasValue)
                        apiElementCatalog.IsEntry = (bool) elementCatalog.IsEntry;
                });


                // Re-mapped after the transaction, so the result shows the stored values.
                return Map(apiElementCatalog);
            }, cancellationToken);

        #region IElementCatalogDataService

        /// <summary>
        /// Turns the repository's ElementCatalog into the web classification model.
        /// </summary>
        private IWebElementCatalog ToModel(ElementCatalog catalog) => Map<ElementCatalog, Web.Api.Data.Models.Classification.ElementCatalog>(catalog);

        /// <summary>
        /// The web TypeId is cast straight to the data-layer enum, so both enums must keep the same
        /// numeric values.
        /// </summary>
        private static IdentifiableObject ToIdentifier(IWebIdentifiable identifier)
            => IdentifiableObject.Create(identifier.ObjectId, (IdentifiableObjectType)identifier.TypeId);

        async Task<IWebElementCatalog> ILocateableDataService<IWebElementCatalog>.GetByLocationAsync(string location,
            CancellationToken cancellationToken)
            => ToModel(await GetByLocationAsync(location, cancellationToken));

        /// <summary>
        /// Unlike DocumentRepository, this goes through the base GetDefaultLocationAsync with a
        /// converted identifier.
        /// </summary>
        Task<string> ILocateableDataService<IWebElementCatalog>.GetDefaultLocationAsync(IWebIdentifiable identifier,
            CancellationToken cancellationToken)
            => GetDefaultLocationAsync(ToIdentifier(identifier), cancellationToken);

        async Task<IWebElementCatalog> IBaseDataService<IWebElementCatalog>.GetByIdAsync(IGetByIdRequest request,
            CancellationToken cancellationToken)
            => ToModel(await GetByIdAsync(ToIdentifier(request), cancellationToken));

        async Task<IWebElementCatalog> IElementCatalogDataService.GetByUidAsync(string uid, CancellationToken cancellationToken)
            => ToModel(await GetByUidAsync(uid, cancellationToken));

        async Task<List<IWebElementCatalog>> IElementCatalogDataService.GetByReferenceAsync(IIdentifierRequest request,
            CancellationToken cancellationToken)
            => (await GetByReferenceAsync(request.ObjectId, cancellationToken)).Select(ToModel).ToList();

        async Task<IWebElementCatalog> IElementCatalogDataService.CreateAsync(ICreateElementCatalogRequest request,
            CancellationToken cancellationToken)
            => ToModel(await CreateAsync(request.Reference.ObjectId, request.Name, cancellationToken));

        /// <summary>
        /// The fields the request sets are written as EditAsync writes them; an unset field keeps its value.
        /// </summary>
        async Task<IWebElementCatalog> IElementCatalogDataService.UpdateAsync(IUpdateElementCatalogRequest request,
            CancellationToken cancellationToken)
            => ToModel(await EditAsync(new ElementCatalog
            {
                ObjectId = request.ObjectId,
                TypeId = (IdentifiableObjectType)request.TypeId,
                Name = request.Name.GetValueOrDefault() ?? string.Empty,
                Description = request.Description.HasValue ? request.Description.Value ?? string.Empty : null,
                IconCode = request.IconCode.GetValueOrDefault(),
                IsEntry = request.IsEntry.HasValue ? request.IsEntry.Value : null
            }, cancellationToken));

        /// <summary>
        /// Only ObjectId is used; the catalog is always looked up with the Catalog type.
        /// </summary>
        Task IElementCatalogDataService.DeleteAsync(IDeleteRequest request, CancellationToken cancellationToken)
            => DeleteAsync(request.ObjectId, cancellationToken);

        #endregion
    }
}
