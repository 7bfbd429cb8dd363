/*
 * Reads and changes viewpoints of the API session and returns them as web models. The explicit
 * IViewpointDataService members adapt request objects to the public methods and map results once
 * more through ToModel. Reads find the API object by id, uid, location, group or element, map it
 * generically and then call the private Map, which adds the group path and icon code. Writes on
 * API objects go through Repository.Transaction with the session, and a missing group, element or
 * viewpoint raises the matching DataNotFoundException. Creating with values needs the optional
 * property owner data service and deletes the new viewpoint when writing the values fails.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Microsoft.Extensions.Logging;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository.Assortment;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Identifiers;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses;
using IWebViewpoint = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification.IViewpoint;
using IWebClassificationObject = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification.IClassificationObject;
using IWebIdentifiable = Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base.IIdentifiableObject;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data
{
    #region Using

    using Web.Api.Data.Interfaces.Base;
    using Web.Exceptions;

    // ReSharper disable ArrangeTypeMemberModifiers
    // ReSharper disable ArrangeThisQualifier
    // ReSharper disable TemplateIsNotCompilable

    #endregion

    /// <summary>Репозиторий точек зрения.</summary>
    public class ViewpointRepository : LocateableObjectRepository<global::Welletec.Polynom.Web.Api.Data.Classification.Viewpoint>,
        IViewpointDataService
    {
        public ILogger<ViewpointRepository> Logger { get; }

        /// <summary>
        ///     Создает экземпляр <see cref="ViewpointRepository" />
        ///     .
        /// </summary>
        /// <param name="logger">Логгер.</param>
        /// <param name="mapper">Маппер.</param>
        /// <param name="session">Сессия.</param>
        public ViewpointRepository(ILogger<ViewpointRepository> logger, IPolynomApiMapper mapper, ISession session)
            : base(mapper, session)
        {
            Logger = logger;
        }

        /// <summary>
        /// With the service that writes the property values of a new viewpoint (CreateWithValues).
        /// </summary>
        public ViewpointRepository(ILogger<ViewpointRepository> logger, IPolynomApiMapper mapper, ISession session,
            IPropertyOwnerDataService propertyOwnerDataService) : this(logger, mapper, session)
        {
            // This stays null when the three-argument constructor is used; CreateWithValuesAsync
            // then fails with InvalidOperationException.
            PropertyOwnerDataService = propertyOwnerDataService;
        }

        /// <summary>
        /// The service that writes the property values of a new viewpoint (CreateWithValues).
        /// </summary>
        public IPropertyOwnerDataService? PropertyOwnerDataService { get; set; }

        /// <summary>
        /// The viewpoint's OwnerGroup path is mapped by the given mapper into NamedObject entries.
        /// OwnerGroup must not be null, or the call throws NullReferenceException.
        /// </summary>
        public static List<NamedObject> GetPath(IViewpoint viewpoint, IPolynomApiMapper mapper)
        {
            return mapper.Map(viewpoint.OwnerGroup.GetPath());
        }

        /// <summary>Маппинг точки зрения.</summary>
        /// <param name="source">Точка зрения.</param>
        /// <param name="destination">Точка зрения.</param>
        private void Map(IViewpoint source, Viewpoint destination)
        {
            // Completes a viewpoint already built by the generic mapping. It is passed to the base
            // lookups and is called right after Map<IViewpoint, Viewpoint> in the list reads and
            // UpdateAsync, so a field that needs the API object is filled here.
            destination.Path = GetPath(source, Mapper);
            destination.IconCode = Mapper.GetIconCodeForViewpoint(source);
        }

        /// <inheritdoc />
        public override async Task<Viewpoint> GetByLocationAsync(
            string location,
            CancellationToken cancellationToken = default)
        {
            // Location lookup is left to the base class; Map is passed in so the result gets path
            // and icon code like the other reads.
            return await GetLocateableObjectAsync<IViewpoint>(location, Map, cancellationToken);
        }

        /// <summary>Получить Точку зрения по Uid.</summary>
        /// <param name="uid">Uid Точки зрения.</param>
        /// <param name="cancellationToken">Токен отмены.</param>
        /// <exception cref="DataNotFoundException">Исключение, если Точка зрения не найдена.</exception>
        /// <returns>Класс представления Точки зрения.</returns>
        public async Task<Viewpoint> GetByUidAsync(string uid,
            CancellationToken cancellationToken = default)
        {
            // The not-found exception is built before the call and passed in for the base lookup
            // to use when no viewpoint has that uid.
            return await GetByGuidAsync<IViewpoint>(uid, DataNotFoundException.Viewpoint(), Map, cancellationToken);
        }

        /// <summary>Получить Точку зрения по Id.</summary>
        /// <param name="identifier">Id Точки зрения.</param>
        /// <param name="cancellationToken">Токен отмены.</param>
        /// <exception cref="DataNotFoundException">Исключение, если Точка зрения не найдена.</exception>
        /// <returns>Класс представления Точки зрения.</returns>
        public override async Task<Viewpoint> GetByIdAsync(IIdentifiableObject identifier,
            CancellationToken cancellationToken = default)
        {
            return await GetByIdentifierAsync<IViewpoint>(identifier, Map, cancellationToken);
        }

        /// <summary>Получить список точек зрения, находящихся в группе по id этой группы.</summary>
        /// <param name="groupId">ID точки зрения.</param>
        /// <param name="cancellationToken">Токен отмены.</param>
        /// <exception cref="DataNotFoundException">Исключение, если Группа с заданным идентификатором не найден.</exception>
        /// <returns>Список классов представления Точки зрения, находящихся в группе. Может возвращать пустой список.</returns>
        public async Task<IReadOnlyList<Viewpoint>> GetByGroupAsync(int groupId, CancellationToken cancellationToken = default)
        {
            // Result order follows group.Viewpoints. A missing group throws, while a group whose
            // Viewpoints collection is null or empty gives an empty list.
            return await Run(() => {
                List<Viewpoint> result = new List<Viewpoint>();

                IViewpointGroup group =
                    Session.Objects.Get<IViewpointGroup>(CreateIdentifier(groupId, IdentifiableObjectType.ViewpointGroup));

                if (group == null)
                {
                    throw DataNotFoundException.ViewpointGroup();
                }

                if (group.Viewpoints == null || group.Viewpoints.Count == 0)
                {
                    return result;
                }

                foreach (IViewpoint apiViewpoint in group.Viewpoints)
                {
                    // Each item is mapped in two steps: generic mapping, then Map for path and
                    // icon code.
                    Viewpoint viewpoint = Map<IViewpoint, Viewpoint>(apiViewpoint);
                    Map(apiViewpoint, viewpoint);
                    result.Add(viewpoint);
                }
                
                return result;
            }, cancellationToken);
        }

        /// <summary>Получить список точек зрения, применимых к указанному элементу.</summary>
        /// <param name="elementId">ID элемента.</param>
        /// <param name="cancellationToken">Токен отмены.</param>
        /// <exception cref="DataNotFoundException">Исключение, если Группа с заданным идентификатором не найден.</exception>
        /// <returns>Список классов представления Точки зрения, находящихся в группе. Может возвращать пустой список.</returns>
        public async Task<IReadOnlyList<Viewpoint>> GetByElementAsync(int elementId,
            CancellationToken cancellationToken = default)
        {
            // Same shape as GetByGroupAsync but reads the element's Viewpoints; an unknown element
            // id throws DataNotFoundException.Element().
            return await Run(() => {
                List<Viewpoint> result = new List<Viewpoint>();

                IElement element =
                    Session.Objects.Get<IElement>(CreateIdentifier(elementId, IdentifiableObjectType.Element));

                if (element == null)
                {
                    throw DataNotFoundException.Element();
                }

                if (element.Viewpoints == null || element.Viewpoints.Count == 0)
                {
                    return result;
                }

                foreach (IViewpoint apiViewpoint in element.Viewpoints)
                {
                    Viewpoint viewpoint = Map<IViewpoint, Viewpoint>(apiViewpoint);
                    Map(apiViewpoint, viewpoint);
                    result.Add(viewpoint);
                }

                return result;
            }, cancellationToken);
        }

        /// <summary>
        /// Lists the elements linked to a viewpoint as classification objects, in the order of
        /// viewpoint.Elements; an unknown viewpoint id throws and no linked elements gives an empty
        /// list.
        /// </summary>
        public async Task<IReadOnlyList<ClassificationObject>> GetUsages(
            int viewpointId,
            CancellationToken cancellationToken = default)
        {
            return await Run(() => {
                List<ClassificationObject> result = new List<ClassificationObject>();

                IViewpoint viewpoint =
                    Session.Objects.Get<IViewpoint>(CreateIdentifier(viewpointId, IdentifiableObjectType.Viewpoint));

                if (viewpoint == null)
                {
                    throw DataNotFoundException.Viewpoint();
                }

                if (viewpoint.Elements == null || viewpoint.Elements.Count == 0)
                {
                    return result;
                }

                // The current user's ViewApplicableOnly option is read once per call. When it is
                // set, elements whose Applicability is Forbidden are left out, so three linked
                // elements with one Forbidden give a list of two.
                bool viewApplicableOnly = Session.SecurityManager.CurrentUser.Options.ViewApplicableOnly;
                foreach (IElement apiObject in viewpoint.Elements)
                {
                    if (viewApplicableOnly && apiObject.Applicability == Welletec.Polynom.Api.Applicability.Forbidden)
                    {
                        continue;
                    }

                    // Conversion reuses ClassificationObjectRepository's static Map with this
                    // repository's Mapper.
                    ClassificationObject classificationObject = ClassificationObjectRepository.Map(apiObject, Mapper);
                    result.Add(classificationObject);
                }

                return result;
            }, cancellationToken);
        }

        /// <summary>Создает точку зрения.</summary>
        /// <param name="groupId">ID группы в которое нужно создать точку зрения.</param>
        /// <param name="name">Имя создаваемой точки зрения.</param>
        /// <param name="cancellationToken">Токен отмены.</param>
        /// <returns>Класс представления точки зрения.</returns>
        public async Task<Viewpoint> CreateAsync(int groupId, string name, CancellationToken cancellationToken = default)
        {
            // The group lookup and the creation run on the caller's thread, not inside Run; only
            // the re-read of the new viewpoint is awaited.
            var group = Session.Objects.Get<IViewpointGroup>(CreateIdentifier(groupId, IdentifiableObjectType.ViewpointGroup));

            if (group == null)
            {
                throw DataNotFoundException.ViewpointGroup();
            }

            // The name is passed through as given and the other three arguments are left at their
            // defaults. The object returned from the transaction supplies the ObjectId used to
            // read the viewpoint back in web form.
            var newApiViewpoint = Repository.Transaction(Session, () => 
                group.CreateViewpoint(name, default, default, default)
                );
            
            return await GetByIdentifierAsync<IViewpoint>(
                IdentifiableObject.Create(newApiViewpoint.ObjectId, IdentifiableObjectType.Viewpoint), Map, cancellationToken);
        }

        /// <summary>
        /// Shared by DeleteAsync and DeleteManyAsync. A missing id throws before anything is
        /// changed for that id, and each id gets its own Transaction call.
        /// </summary>
        private void Delete(int viewpointId)
        {
            var viewpoint = Session.Objects.Get<IViewpoint>(CreateIdentifier(viewpointId, IdentifiableObjectType.Viewpoint));
            
            if (viewpoint == null)
            {
                throw DataNotFoundException.Viewpoint();
            }
            
            Repository.Transaction(Session, () => viewpoint.Delete());
        }

        /// <summary>
        ///     Удалить Точку зрения.
        /// </summary>
        /// <param name="viewpointId">
        ///     ID Точки зрения.
        /// </param>
        /// <param name="cancellationToken">
        ///     Токен отмены.
        /// </param>
        /// <exception cref="DataNotFoundException">
        ///     Исключение, если Точка зрения не найдена.
        /// </exception>
        public async Task DeleteAsync(int viewpointId, CancellationToken cancellationToken)
        {
            await Run(() => Delete(viewpointId), cancellationToken);
        }
        
        /// <summary>Удалить Точку зрения.</summary>
        /// <param name="viewpointIds">ID Точек зрения.</param>
        /// <param name="cancellationToken">Токен отмены.</param>
        /// <exception cref="DataNotFoundException">Исключение, если Точка зрения не найдена.</exception>
        public async Task DeleteManyAsync(List<int> viewpointIds, CancellationToken cancellationToken)
        {
            // Ids are deleted one after another. The first id that is not found throws and stops
            // the loop: later ids are untouched, while earlier ones have already gone through
            // their own Transaction call.
            await Run((() => {
                foreach (int viewpointId in viewpointIds)
                {
                    Delete(viewpointId);
                }
            }), cancellationToken);
        }

        /// <summary>
        /// The element and all the viewpoints are looked up and linked inside one Transaction call,
        /// so a missing element or viewpoint throws from inside that call. This method uses
        /// Task.Run directly rather than the base Run.
        /// </summary>
        public async Task<IReadOnlyList<Viewpoint>> LinkViewpointsToElementAsync(List<IdentifiableObject> viewpointIds, IdentifiableObject elementId, CancellationToken cancellationToken)
        {
            await Task.Run(() => {
                Repository.Transaction(Session, () => {
                    IElement element = Session.Objects.Get<IElement>(CreateIdentifier(elementId));

                    if (element == null) {
                        throw DataNotFoundException.Element();
                    }
                    foreach (IdentifiableObject viewpointId in viewpointIds)
                    {
                        IViewpoint viewpoint = Session.Objects.Get<IViewpoint>(CreateIdentifier(viewpointId));
                        if (viewpoint == null) {
                            throw DataNotFoundException.Viewpoint();
                        }

                        element.LinkViewpoint(viewpoint);
                    }
                });
            }, cancellationToken);
            // The result is read after linking finishes, so it shows every viewpoint now on the
            // element, not only those just linked.
            return await GetByElementAsync(elementId.ObjectId, cancellationToken);
        }
        
        /// <summary>
        /// Unlinks a single viewpoint inside one Transaction call after checking that both element
        /// and viewpoint exist, then re-reads the element's viewpoints.
        /// </summary>
        public async Task<IReadOnlyList<Viewpoint>> UnlinkViewpointFromElementAsync(IdentifiableObject viewpointId, IdentifiableObject elementId, CancellationToken cancellationToken)
        {
            await Task.Run(() => {
                Repository.Transaction(Session, () => {
                    IElement element = Session.Objects.Get<IElement>(CreateIdentifier(elementId));

                    if (element == null) {
                        throw DataNotFoundException.Element();
                    }
                    IViewpoint viewpoint = Session.Objects.Get<IViewpoint>(CreateIdentifier(viewpointId));
                    if (viewpoint == null) {
                        throw DataNotFoundException.Viewpoint();
                    }

                    element.UnlinkViewpoint(viewpoint);
                });
            }, cancellationToken);
            return await GetByElementAsync(elementId.ObjectId, cancellationToken);
        }
    
        #region IViewpointDataService

        /// <summary>
        /// Second mapping step of the explicit members: the repository's Viewpoint becomes the
        /// Data.Models classification viewpoint, returned as IWebViewpoint.
        /// </summary>
        private IWebViewpoint ToModel(Viewpoint viewpoint)
            => Map<Viewpoint, global::Welletec.Polynom.Web.Api.Data.Models.Classification.Viewpoint>(viewpoint);

        /// <summary>
        /// Uses the caller's ObjectId together with its TypeId cast to int; a null lookup becomes
        /// the viewpoint not-found exception.
        /// </summary>
        private IViewpoint GetViewpoint(IWebIdentifiable identifier)
            => Session.Objects.Get<IViewpoint>(CreateIdentifier(identifier.ObjectId, (int)identifier.TypeId))
               ?? throw DataNotFoundException.Viewpoint();

        async Task<IWebViewpoint> ILocateableDataService<IWebViewpoint>.GetByLocationAsync(string location,
            CancellationToken cancellationToken)
            => ToModel(await GetByLocationAsync(location, cancellationToken));

        /// <summary>
        /// Works for any locateable API object, not only viewpoints: the identifier's own type
        /// decides what is fetched, and a missing object raises the generic ApiObject not-found
        /// exception.
        /// </summary>
        Task<string> ILocateableDataService<IWebViewpoint>.GetDefaultLocationAsync(IWebIdentifiable identifier,
            CancellationToken cancellationToken)
            => Run(() => (Session.Objects.Get<ILocateableApiObject>(
                    CreateIdentifier(identifier.ObjectId, (int)identifier.TypeId))
                ?? throw DataNotFoundException.ApiObject()).GetDefaultLocation(), cancellationToken);

        /// <summary>
        /// The request's TypeId is cast to IdentifiableObjectType, so the type comes from the
        /// caller rather than being fixed to Viewpoint.
        /// </summary>
        async Task<IWebViewpoint> IBaseDataService<IWebViewpoint>.GetByIdAsync(IGetByIdRequest request,
            CancellationToken cancellationToken)
            => ToModel(await GetByIdAsync(IdentifiableObject.Create(request.ObjectId,
                (IdentifiableObjectType)request.TypeId), cancellationToken));

        /// <summary>
        /// The template of a new viewpoint: the properties of the viewpoint concept.
        /// </summary>
        Task<IPropertyOwnerResponse> IViewpointDataService.GetTemplateAsync(IIdentifierRequest request,
            CancellationToken cancellationToken)
            => Run(() =>
            {
                // The known viewpoint concept is passed as a one-element IQueryable to Mapper.Map.
                // Its PropertyOwnerContainer result is then mapped to the response type.
                var concepts = new[] { Session.Objects.GetKnownConcept(KnownConceptKind.Viewpoint) }.AsQueryable();
                return (IPropertyOwnerResponse)Map<global::Welletec.Polynom.Web.Api.Data.PropertyContainer.PropertyOwnerContainer,
                    global::Welletec.Polynom.Web.Api.Data.Responses.PropertyOwnerResponse>(Mapper.Map(concepts));
            }, cancellationToken);

        async Task<IWebViewpoint> IViewpointDataService.GetByUidAsync(string uid, CancellationToken cancellationToken)
            => ToModel(await GetByUidAsync(uid, cancellationToken));

        /// <summary>
        /// The viewpoint's location in the element factory (GetElementFactoryLocation of the client object).
        /// </summary>
        Task<string?> IViewpointDataService.GetKkLocationAsync(IWebIdentifiable identifier,
            CancellationToken cancellationToken)
            => Run(() =>
            {
                var viewpoint = GetViewpoint(identifier);
                // GetMethod with Type.EmptyTypes finds only a public parameterless method on the
                // runtime type. When there is none, the null-conditional call yields null instead
                // of throwing; a non-string return value would make the cast throw
                // InvalidCastException.
                return (string?)viewpoint.GetType().GetMethod("GetElementFactoryLocation", Type.EmptyTypes)?.Invoke(viewpoint, null);
            }, cancellationToken);

        /// <summary>
        /// Reads the serial numbers of the viewpoint found by GetViewpoint and wraps them with
        /// SerialNumbersResponse.From.
        /// </summary>
        Task<ISerialNumbersResponse> IViewpointDataService.GetSerialNumbers(IWebIdentifiable identifier,
            CancellationToken cancellationToken)
            => Run<ISerialNumbersResponse>(() => SerialNumbersResponse.From(GetViewpoint(identifier).SerialNumbers),
                cancellationToken);

        Task IViewpointDataService.UpdateSerialNumbers(IUpdateSerialNumbersRequest request,
            CancellationToken cancellationToken)
            => Run(() =>
            {
                // Identifier and SerialNumbers are taken with the null-forgiving operator, so the
                // request must carry both. The four numbers are written in a single
                // DirectSetSerialNumbers call inside one Transaction.
                var viewpoint = GetViewpoint(request.Identifier!);
                var numbers = request.SerialNumbers!;
                Repository.Transaction(Session, () => viewpoint.DirectSetSerialNumbers(numbers.VaultNumber,
                    numbers.ReferenceNumber, numbers.CatalogNumber, numbers.GroupNumber));
            }, cancellationToken);

        async Task<List<IWebViewpoint>> IViewpointDataService.GetByGroupAsync(IIdentifierRequest request,
            CancellationToken cancellationToken)
            => (await GetByGroupAsync(request.ObjectId, cancellationToken)).Select(ToModel).ToList();

        async Task<List<IWebViewpoint>> IViewpointDataService.GetByElementAsync(IIdentifierRequest request,
            CancellationToken cancellationToken)
            => (await GetByElementAsync(request.ObjectId, cancellationToken)).Select(ToModel).ToList();

        /// <summary>
        /// Usages are converted one by one to the Data.Models classification object; the lambda's
        /// explicit return type makes the list element type IWebClassificationObject.
        /// </summary>
        async Task<List<IWebClassificationObject>> IViewpointDataService.GetUsages(IIdentifierRequest request,
            CancellationToken cancellationToken)
            => (await GetUsages(request.ObjectId, cancellationToken))
                .Select(IWebClassificationObject (usage) => Map<ClassificationObject,
                    global::Welletec.Polynom.Web.Api.Data.Models.Classification.ClassificationObject>(usage))
                .ToList();

        /// <summary>
        /// Converts a web identifier to the session's IdentifiableObject by casting TypeId to
        /// IdentifiableObjectType.
        /// </summary>
        private static IdentifiableObject ToIdentifier(IWebIdentifiable identifier)
            => IdentifiableObject.Create(identifier.ObjectId, (IdentifiableObjectType)identifier.TypeId);

        /// <summary>
        /// The request's Element must be set. Viewpoints are converted in request order and linked
        /// in a single call.
        /// </summary>
        async Task<List<IWebViewpoint>> IViewpointDataService.LinkViewpointsToElementAsync(
            ILinkViewpointsToElementRequest request, CancellationToken cancellationToken)
            => (await LinkViewpointsToElementAsync(request.Viewpoints.Select(ToIdentifier).ToList(),
                ToIdentifier(request.Element!), cancellationToken)).Select(ToModel).ToList();

        /// <summary>
        /// Unlinks each viewpoint in turn and gives back the element's viewpoints as they are after it.
        /// </summary>
        async Task<List<IWebViewpoint>> IViewpointDataService.UnlinkViewpointsFromElementAsync(
            IUnlinkViewpointsFromElementRequest request, CancellationToken cancellationToken)
        {
            // Each UnlinkViewpointFromElementAsync call makes its own Transaction call and
            // re-reads the element's list, which is discarded here. A missing viewpoint stops the
            // loop after the earlier calls have completed.
            foreach (var viewpointId in request.Viewpoints)
                await UnlinkViewpointFromElementAsync(ToIdentifier(viewpointId), ToIdentifier(request.Element!),
                    cancellationToken);
            return (await GetByElementAsync(request.Element!.ObjectId, cancellationToken)).Select(ToModel).ToList();
        }

        async Task<IWebViewpoint> IViewpointDataService.CreateAsync(ICreateViewpointRequest request,
            CancellationToken cancellationToken)
            => ToModel(await CreateAsync(request.ParentGroup.ObjectId, request.Name, cancellationToken));

        /// <summary>
        /// Creates the viewpoint in the group, then writes the request's values through the property owner
        /// data service; when they are refused the new viewpoint is deleted again.
        /// </summary>
        async Task<IWebViewpoint> IViewpointDataService.CreateWithValuesAsync(ICreateViewpointWithValuesRequest request,
            CancellationToken cancellationToken)
        {
            // Checked before anything is created, so a repository built without the service fails
            // before any change is made.
            var propertyOwnerDataService = PropertyOwnerDataService
                ?? throw new InvalidOperationException("No property owner data service");
            // The new viewpoint's name comes from the request's properties and values through
            // CreateWithValues.NameValue and is set at creation; the remaining values are written
            // afterwards.
            var created = await CreateAsync(request.ViewpointGroup.ObjectId,
                CreateWithValues.NameValue(Session, request.Properties, request.Values), cancellationToken);
            try
            {
                await propertyOwnerDataService.SetPropertyValuesAsync(CreateWithValues.Request(created.ObjectId,
                    Web.Api.Data.Interfaces.Enums.IdentifiableObjectType.Viewpoint, request.Properties,
                    request.AddedOwnConcepts, request.Values), cancellationToken);
            }
            catch
            {
                // CancellationToken.None keeps a cancelled request from also cancelling the
                // cleanup, and throw; rethrows the original failure once the viewpoint is deleted.
                await DeleteAsync(created.ObjectId, CancellationToken.None);
                throw;
            }

            // The viewpoint is read again after the values are written, with created itself
            // serving as the identifier, so the result reflects the written values.
            return ToModel(await GetByIdAsync(created, cancellationToken));
        }

        Task<IWebViewpoint> IViewpointDataService.UpdateAsync(IUpdateViewpointRequest request,
            CancellationToken cancellationToken)
            => Run(() =>
            {
                // The request itself serves as the identifier. Only a present, non-empty Name is
                // written; otherwise the viewpoint is left unchanged but is still mapped and
                // returned.
                var viewpoint = GetViewpoint(request);
                Repository.Transaction(Session, () =>
                {
                    if (request.Name.HasValue && !string.IsNullOrEmpty(request.Name.Value))
                        viewpoint.Name = request.Name.Value;
                });

                var result = Map<IViewpoint, Viewpoint>(viewpoint);
                Map(viewpoint, result);
                return ToModel(result);
            }, cancellationToken);

        Task IViewpointDataService.DeleteAsync(IDeleteRequest request, CancellationToken cancellationToken)
            => DeleteAsync(request.ObjectId, cancellationToken);

        async Task<IDeleteManyResponse> IViewpointDataService.DeleteManyAsync(IDeleteManyRequest request,
            CancellationToken cancellationToken)
        {
            // The response lists every requested identifier. It is reached only when
            // DeleteManyAsync has gone through all ids without throwing.
            await DeleteManyAsync(request.Identifiers.Select(id => id.ObjectId).ToList(), cancellationToken);
            return new DeleteManyResponse { Deleted = request.Identifiers };
        }

        #endregion
}
}
