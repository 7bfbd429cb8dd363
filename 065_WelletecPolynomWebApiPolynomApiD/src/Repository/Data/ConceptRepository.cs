/*
 * Serves concept data from the Polynom API session as web contract models. It covers lookups by
 * id, uid, code and absolute code, a paged name-filtered listing, and concept creation. It also
 * manages the concepts an appointer holds: adding and removing them, their order and direction,
 * and their inheritable, mandatory and disabled flags. Most public methods copy request fields,
 * then pass Run a lambda that resolves objects through Session.Objects and throws
 * DataNotFoundException or BadRequestException on a failed lookup or check. That lambda makes any
 * change inside Repository.Transaction and maps the result through the mapper. Methods that change
 * an appointer and return data rebuild its full appointed list with MapAppointedConcepts after the
 * change.
 */
using Microsoft.Extensions.Logging;
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Definition;
using Welletec.Polynom.Web.Api.Data.Tree;
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Welletec.Polynom.Web.Exceptions;
using Welletec.Polynom.Web.Localization.Resources;
using System.Diagnostics.CodeAnalysis;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Concept;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses;
using ConceptClassificationTreeOptions = Welletec.Polynom.Web.Api.Data.Tree.ConceptClassificationTreeOptions;
using ContractsBase = Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;
using IContractsId = Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base.IIdentifiableObject;
using IConceptModel = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.IConcept;
using IAppointedConceptModel = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.IAppointedConcept;
using NewConcept = Welletec.Polynom.Web.Api.Data.Models.Properties.Concept;
using NewAppointedConcept = Welletec.Polynom.Web.Api.Data.Models.Properties.AppointedConcept;
using NewCps = Welletec.Polynom.Web.Api.Data.Models.Properties.ConceptPropertySource;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data
{
    /// <summary>
    /// Repository for concepts on top of BaseRepository&lt;Concept&gt;. Mapper, Session, Run, Map
    /// and CreateIdentifier all come from the base class and are shared by every method below.
    /// </summary>
    public class ConceptRepository: BaseRepository<Concept>, IConceptDataService
    {
        public ILogger<ConceptRepository> Logger { get; }
        public ConceptRepository(ILogger<ConceptRepository> logger, IPolynomApiMapper mapper, ISession session) : base(mapper, session)
        {
            Logger = logger;
        }

        /// <summary>
        /// Delegates to the base GetByIdentifierAsync for an IConcept and passes an empty post-map
        /// callback. ContractRepository passes one that maps source onto destination instead.
        /// </summary>
        public override async Task<Concept> GetByIdAsync([NotNull] IIdentifiableObject identifier, CancellationToken cancellationToken = default)
        {
            return await GetByIdentifierAsync<IConcept>(identifier, (_, _) => { }, cancellationToken);
        }


        [SuppressMessage("ReSharper", "AsyncConverter.AwaitMayBeElided")]
        public async Task<IConceptModel> GetByUidAsync([NotNull] IGetByUidRequest request, CancellationToken cancellationToken = default)
        {
            var uid = request.Id;
            return await Run(
                () => {
                                             // Guid.Parse throws a FormatException on a malformed
                                             // id, so such a request fails before any lookup is
                                             // made.
                                             Guid guid = Guid.Parse(uid);
                                             // The object is fetched as IAbleToHaveId and then
                                             // cast with as. An object of another kind that has
                                             // this guid therefore yields null and is reported as
                                             // not found, the same as a missing guid.
                                             var concept = Session.Objects.Get<IAbleToHaveId>(guid) as IConcept;

                                             if (concept == null)
                                             {
                                                 throw new DataNotFoundException();
                                             }

                                             return Map<IConcept, NewConcept>(concept);
                                        }, cancellationToken);
        }

        [SuppressMessage("ReSharper", "AsyncConverter.AwaitMayBeElided")]
        public async Task<IConceptModel> GetByCodeAsync([NotNull] IGetByCodeRequest request, CancellationToken cancellationToken = default)
        {
            var code = request.Code;
            return await Run(
                                             () => {
                                                            // Matches Code with string equality, which is
                                                            // ordinal and case-sensitive. If several concepts
                                                            // share a code, the first one in AllConcepts order
                                                            // is returned.
                                                            var concept = Session.Objects.AllConcepts.FirstOrDefault(c => c.Code == code);

                                                            if (concept == null)
                                                            {
                                                                throw new DataNotFoundException();
                                                            }

                                                            return Map<IConcept, NewConcept>(concept);
                                                   }, cancellationToken);
        }

        [SuppressMessage("ReSharper", "AsyncConverter.AwaitMayBeElided")]
        public async Task<ContractsBase.PaginatedList<IConceptModel>> GetAllAsync(IGetAllConceptsRequest request, CancellationToken cancellationToken = default)
        {
            // Request values are copied into locals so that the lambda passed to Run captures
            // plain values.
            string? filterString = request.FilterString; int pageNumber = request.PageNumber, pageSize = request.PageSize;
            return await Run(
                                             () => {
                                                       var items = Session.Objects.AllConcepts.AsEnumerable();
                                                       // The total starts as every concept and is recounted
                                                       // below when a filter applies, so paging metadata
                                                       // reflects the filtered set.
                                                       var totalCount = Session.Objects.AllConcepts.Count;

                                                       if (!string.IsNullOrEmpty(filterString))
                                                       {
                                                           // The match is a case-insensitive substring test on
                                                           // Name, so a filter of "pump" matches "Water Pump".
                                                           // ToList materializes the filtered set, so counting
                                                           // it and paging it below do not run the filter
                                                           // again. The null-forgiving operator is sound
                                                           // because IsNullOrEmpty was checked just above.
                                                           items = items.Where(x => x.Name.Contains(filterString!, StringComparison.InvariantCultureIgnoreCase)).ToList();
                                                           totalCount = items.Count();
                                                       }

                                                       // Paging applies only when both values are positive;
                                                       // otherwise the whole (filtered) set is returned.
                                                       // For example, pageNumber 3 and pageSize 20 skip 40
                                                       // items and take items 41 to 60. totalCount was
                                                       // taken before this step, so it still counts every
                                                       // matching item.
                                                       if (pageNumber > 0 && pageSize > 0)
                                                           items = items.Skip((pageNumber - 1) * pageSize).Take(pageSize);

                                                       // The list carries the pageNumber and pageSize
                                                       // exactly as requested, even when they were zero or
                                                       // negative and paging was skipped.
                                                       return new ContractsBase.PaginatedList<IConceptModel>(items.Select(x => (IConceptModel)Mapper.Map<IConcept, NewConcept>(x)).ToList(), totalCount, pageNumber, pageSize);
                                                   }, cancellationToken);
        }

        /// <summary>
        /// Maps the enumerator's current concept to a Concept contract and appends it to concepts.
        /// The caller must already have advanced the enumerator with MoveNext. endIndex is passed
        /// by ref and grows by one per call, so the caller sees how many nodes were added.
        /// </summary>
        public void ProcessClassificationTreeNode(IEnumerator<IConcept> enumerator, List<Concept> concepts, string filterString, ConceptClassificationTreeOptions filterOptions, ref int endIndex)
        {
            var concept = enumerator.Current;

            var contract = Mapper.Map<Concept>(concept);
            concepts.Add(contract);
            endIndex++;
        }

        [SuppressMessage("ReSharper", "AsyncConverter.AwaitMayBeElided")]
        public async Task<IConceptModel> CreateAsync(ICreateConceptRequest request, CancellationToken cancellationToken = default)
        {
            // A missing Parent gives a null parentId. A parent id of 0 is treated the same way, so
            // both cases create a top-level concept.
            int? parentId = request.Parent?.ObjectId; var name = request.Name;
            if (!parentId.HasValue || parentId == 0)
            {
                // A top-level concept is created with Session.Objects.CreateConcept inside a
                // transaction.
                return await Run(
                                                 () => {
                                                                var concept = Repository.Transaction(Session, () => Session.Objects.CreateConcept(name));
                                                                return Map<IConcept, NewConcept>(concept);
                                                       }, cancellationToken);
            }

            // The parent is resolved before Run is entered, so this lookup and its not-found error
            // do not go through Run.
            var parentConcept = Session.Objects.Get<IConcept>(CreateIdentifier(parentId.Value, IdentifiableObjectType.Concept));

            if (parentConcept == null)
            {
                throw DataNotFoundException.Concept();
            }

            return await Run(
                                             () => {
                                                        // A sub-concept is created through the parent's
                                                        // CreateSubConcept, inside a transaction.
                                                        var concept = Repository.Transaction(Session, () => parentConcept.CreateSubConcept(name));

                                                        return Map<IConcept, NewConcept>(concept);
                                                   }, cancellationToken);
        }

        [SuppressMessage("ReSharper", "AsyncConverter.AwaitMayBeElided")]
        public async Task<IAppointedConceptsResponse> GetByConceptAppointerAsync(IIdentifierRequest conceptAppointer, CancellationToken cancellationToken = default)
        {
            return await Run<IAppointedConceptsResponse>(() => {
                                             // Appointers can be of different object types, so the
                                             // identifier uses the TypeId the request carries.
                                             // Concept lookups elsewhere use the fixed Concept
                                             // type instead.
                                             var api = Session.Objects.Get<IConceptAppointer>(CreateIdentifier(conceptAppointer.ObjectId, (int)conceptAppointer.TypeId));

                                             if (api == null)
                                             {
                                                 throw DataNotFoundException.ConceptAppointer();
                                             }

                                             return MapAppointedConcepts(api);
                                        }, cancellationToken);
        }

        [SuppressMessage("ReSharper", "AsyncConverter.AwaitMayBeElided")]
        public async Task<bool> GetOrderDirectionAsync(IIdentifierRequest conceptAppointer, CancellationToken cancellationToken = default)
        {
            return await Run(
                                             () => {
                                                        var api = Session.Objects.Get<IConceptAppointer>(CreateIdentifier(conceptAppointer.ObjectId, (int)conceptAppointer.TypeId));

                                                        if (api == null)
                                                        {
                                                            throw DataNotFoundException.ConceptAppointer();
                                                        }

                                                        // Only reads the flag, so no transaction is opened.
                                                        return api.IsReverseOrder;
                                                   }, cancellationToken);
        }

        [SuppressMessage("ReSharper", "AsyncConverter.AwaitMayBeElided")]
        public async Task<IAppointedConceptsResponse> SetOrderDirectionAsync(ISetOrderDirectionConceptRequest request, CancellationToken cancellationToken = default)
        {
            var conceptAppointer = request.ConceptAppointer; var isReverseOrder = request.IsReverseOrder;
            return await Run<IAppointedConceptsResponse>(
                                             () => {
                                                        var apiConceptAppointer = Session.Objects.Get<IConceptAppointer>(CreateIdentifier(conceptAppointer.ObjectId, (int)conceptAppointer.TypeId));

                                                        if (apiConceptAppointer == null)
                                                        {
                                                            throw DataNotFoundException.ConceptAppointer();
                                                        }

                                                        // The flag is set inside a transaction before the
                                                        // list is mapped, so the response reflects the new
                                                        // direction.
                                                        Repository.Transaction(Session, () => apiConceptAppointer.IsReverseOrder = isReverseOrder);
                                                        return MapAppointedConcepts(apiConceptAppointer);
                                                   }, cancellationToken);
        }

        [SuppressMessage("ReSharper", "AsyncConverter.AwaitMayBeElided")]
        public async Task RemoveAppointedConceptAsync(IRemoveAppointedConceptRequest request, CancellationToken cancellationToken = default)
        {
            // Reads request.Concept.ObjectId directly, so the request must carry a Concept.
            var conceptAppointer = request.ConceptAppointer; var conceptId = request.Concept.ObjectId;
            await Run( () => {
                                                        var apiConceptAppointer = Session.Objects.Get<IConceptAppointer>(CreateIdentifier(conceptAppointer.ObjectId, (int)conceptAppointer.TypeId));

                                                        if (apiConceptAppointer == null)
                                                        {
                                                            throw DataNotFoundException.ConceptAppointer();
                                                        }

                                                        var apiConcept = Session.Objects.Get<IConcept>(CreateIdentifier(conceptId, IdentifiableObjectType.Concept));

                                                        if (apiConcept == null)
                                                        {
                                                            throw DataNotFoundException.Concept();
                                                        }

                                                        // A concept is removed only when it is among the
                                                        // appointer's Concepts. Otherwise the request fails
                                                        // with ConceptIsNotAppointed and nothing is changed.
                                                        if (apiConceptAppointer.Concepts.Contains(apiConcept))
                                                        {
                                                            Repository.Transaction(Session, () => apiConceptAppointer.RemoveAppointedConcept(apiConcept));
                                                            return;
                                                        }

                                                        throw new BadRequestException(ErrorStrings.ConceptIsNotAppointed);
                                                   }, cancellationToken);
        }

        [SuppressMessage("ReSharper", "AsyncConverter.AwaitMayBeElided")]
        public async Task<IAppointedConceptsResponse> AddAppointedConceptAsync(IAddAppointedConceptRequest request, CancellationToken cancellationToken = default)
        {
            var conceptAppointer = request.ConceptAppointer; var conceptId = request.Concept.ObjectId;
            return await Run<IAppointedConceptsResponse>(
                                             () => {
                                                        var apiConceptAppointer = Session.Objects.Get<IConceptAppointer>(CreateIdentifier(conceptAppointer.ObjectId, (int)conceptAppointer.TypeId));

                                                        if (apiConceptAppointer == null)
                                                        {
                                                            throw DataNotFoundException.ConceptAppointer();
                                                        }

                                                        var apiConcept = Session.Objects.Get<IConcept>(CreateIdentifier(conceptId, IdentifiableObjectType.Concept));

                                                        if (apiConcept == null)
                                                        {
                                                            throw DataNotFoundException.Concept();
                                                        }

                                                        // A duplicate is rejected before the transaction, so
                                                        // a concept cannot be appointed twice to the same
                                                        // appointer through this method.
                                                        if (apiConceptAppointer.Concepts.Contains(apiConcept))
                                                        {
                                                            throw new BadRequestException(ErrorStrings.ConceptIsAlreadyAppointed);
                                                        }

                                                        Repository.Transaction(Session, () => apiConceptAppointer.AddAppointedConcept(apiConcept));
                                                        return MapAppointedConcepts(apiConceptAppointer);
                                                   }, cancellationToken);
        }

        [SuppressMessage("ReSharper", "AsyncConverter.AwaitMayBeElided")]
        public async Task SetInheritableAsync(ISetInheritableConceptRequest request, CancellationToken cancellationToken = default)
        {
            var appointedConceptId = request.AppointedConcept.ObjectId; var isInheritable = request.IsInheritable;
            await Run(
                                             () => {
                                                        // The appointed concept is found by its own id with
                                                        // the AppointedConcept type, so no appointer is
                                                        // needed to change this flag.
                                                        var appointedConcept = Session.Objects.Get<IAppointedConcept>(CreateIdentifier(appointedConceptId, IdentifiableObjectType.AppointedConcept));

                                                        if (appointedConcept == null)
                                                        {
                                                            throw DataNotFoundException.AppointedConcept();
                                                        }

                                                        Repository.Transaction(Session, () => appointedConcept.IsInheritable = isInheritable);
                                                   }, cancellationToken);
        }

        [SuppressMessage("ReSharper", "AsyncConverter.AwaitMayBeElided")]
        public async Task SetMandatoryAsync(ISetMandatoryConceptRequest request, CancellationToken cancellationToken = default)
        {
            var appointedConceptId = request.AppointedConcept.ObjectId; var isMandatory = request.IsMandatory;
            await Run(
                                             () => {
                                                        // Same lookup as SetInheritableAsync; only the flag
                                                        // that is written differs.
                                                        var appointedConcept = Session.Objects.Get<IAppointedConcept>(CreateIdentifier(appointedConceptId, IdentifiableObjectType.AppointedConcept));

                                                        if (appointedConcept == null)
                                                        {
                                                            throw DataNotFoundException.AppointedConcept();
                                                        }

                                                        Repository.Transaction(Session, () => appointedConcept.IsMandatory = isMandatory);
                                                   }, cancellationToken);
        }

        [SuppressMessage("ReSharper", "AsyncConverter.AwaitMayBeElided")]
        public async Task SetDisabledAsync(ISetDisabledConceptRequest request, CancellationToken cancellationToken = default)
        {
            var conceptAppointerIdentifier = request.ConceptAppointer; var appointedConceptId = request.AppointedConcept.ObjectId; var isDisabled = request.IsDisabled;
            await Run(() => {
                                                        var conceptAppointer = Session.Objects.Get<IConceptAppointer>(CreateIdentifier(conceptAppointerIdentifier.ObjectId, (int)conceptAppointerIdentifier.TypeId));

                                                        if (conceptAppointer == null)
                                                        {
                                                            throw DataNotFoundException.ConceptAppointer();
                                                        }

                                                        // The appointer and the appointed concept are looked
                                                        // up separately, and each has its own not-found
                                                        // error.
                                                        var appointedConcept = Session.Objects.Get<IAppointedConcept>(CreateIdentifier(appointedConceptId, IdentifiableObjectType.AppointedConcept));

                                                        if (appointedConcept == null)
                                                        {
                                                            throw DataNotFoundException.AppointedConcept();
                                                        }

                                                        // The flag is written on the object that
                                                        // conceptAppointer.GetOverlappedAppointedConcept
                                                        // returns, not on appointedConcept itself.
                                                        // MapAppointedConcepts reads IsDisabled back through
                                                        // ac.GetOverlappedAppointedConcept(conceptAppointer),
                                                        // so the two calls must stay in step.
                                                        Repository.Transaction(Session, () => conceptAppointer.GetOverlappedAppointedConcept(appointedConcept).IsDisabled = isDisabled);
                                                   }, cancellationToken);
        }

        [SuppressMessage("ReSharper", "AsyncConverter.AwaitMayBeElided")]
        public async Task<List<IContractsId>> GetConceptPropertySourcesAsync(IIdentifierRequest request, CancellationToken cancellationToken = default)
        {
            var conceptId = request.ObjectId;
            return await Run(
                                             () => {
                                                        var concept = Session.Objects.Get<IConcept>(CreateIdentifier(conceptId, IdentifiableObjectType.Concept));

                                                        if (concept == null)
                                                        {
                                                            throw DataNotFoundException.Concept();
                                                        }

                                                        // Returns an empty list when the concept has no
                                                        // concept property sources.
                                                        var conceptPropertySources = new List<IContractsId>();

                                                        foreach (var propertySource in concept.ConceptPropertySources)
                                                        {
                                                            // The mapped property source carries its owner contract and,
                                                            // for a linked source, its link end, each with its name.
                                                            var conceptPropertySource = Mapper.Map<IConceptPropertySource, NewCps>(propertySource);

                                                            conceptPropertySources.Add(conceptPropertySource);
                                                        }

                                                        return conceptPropertySources;
                                                   }, cancellationToken);
        }

        [SuppressMessage("ReSharper", "AsyncConverter.AwaitMayBeElided")]
        public async Task UpdatePositionsAsync(IAppointedConceptsOrderRequest request, CancellationToken cancellationToken = default)
        {
            // The request is itself the appointer's identifier. AppointedConcepts lists the ids of
            // the non-predefined concepts in the wanted order.
            var conceptAppointerIdentifier = request; var appointedConceptsIdentifiers = request.AppointedConcepts;
            await Run(
                                             () => {
                                                        var conceptAppointer = Session.Objects.Get<IConceptAppointer>(CreateIdentifier(conceptAppointerIdentifier.ObjectId, (int)conceptAppointerIdentifier.TypeId));

                                                        if (conceptAppointer == null)
                                                        {
                                                            throw DataNotFoundException.ConceptAppointer();
                                                        }

                                                        Repository.Transaction(Session, () => {
                                                                                  // position counts the predefined concepts passed so
                                                                                  // far in the appointer's current order. Predefined
                                                                                  // concepts keep their own Position, and every other
                                                                                  // concept gets that count plus its index in the
                                                                                  // request. For example, with current order [P, A, B]
                                                                                  // where P is predefined, and a request of [B, A], A
                                                                                  // gets 1 + 1 = 2 and B gets 1 + 0 = 1.
                                                                                  int position = 0;

                                                                                  foreach (var appointedConcept in conceptAppointer.AppointedConcepts)
                                                                                  {
                                                                                      if (appointedConcept.IsPredefined)
                                                                                      {
                                                                                          ++position;
                                                                                          continue;
                                                                                      }

                                                                                      // Ids are compared as ObjectId values. Ids in the
                                                                                      // request that match no appointed concept are never
                                                                                      // looked at.
                                                                                      var index = appointedConceptsIdentifiers.FindIndex(x => x == appointedConcept.ObjectId);

                                                                                      // Every non-predefined appointed concept must appear
                                                                                      // in the request list; a missing one fails the whole
                                                                                      // call with AppointedConceptsList.
                                                                                      if (index == -1)
                                                                                      {
                                                                                          throw new InvalidObjectTypeException(ErrorStrings.AppointedConceptsList);
                                                                                      }

                                                                                      appointedConcept.Position = position + index;
                                                                                  }
                                                                             });
                                                   }, cancellationToken);
        }

        [SuppressMessage("ReSharper", "AsyncConverter.AwaitMayBeElided")]
        public async Task<PropertySource> GetPropertySourceById(int conceptId, string propDefCode, CancellationToken cancellationToken = default)
        {
            return await Run(
                                             () => {
                                                        var concept = Session.Objects.Get<IConcept>(CreateIdentifier(conceptId, IdentifiableObjectType.Concept));

                                                        if (concept == null)
                                                        {
                                                            throw DataNotFoundException.Concept();
                                                        }

                                                        // The property source is chosen by property
                                                        // definition code. A missing concept and a missing
                                                        // source raise different not-found errors.
                                                        var propertySource = concept.GetPropertySource(propDefCode);

                                                        if (propertySource == null)
                                                        {
                                                            throw DataNotFoundException.PropertySource();
                                                        }

                                                        return Mapper.Map<PropertySource>(propertySource);
                                                   }, cancellationToken);
        }

        /// <inheritdoc />
        public Task<IConceptModel> GetByIdAsync(IGetByIdRequest request, CancellationToken cancellationToken = default)
            => GetConceptByIdAsync(request, cancellationToken);

        /// <inheritdoc />
        public Task<IConceptModel> GetConceptByIdAsync(IGetByIdRequest request, CancellationToken cancellationToken)
            => Run(() => (IConceptModel)Map<IConcept, NewConcept>(GetConcept(request)), cancellationToken);

        /// <inheritdoc />
        public Task<IConceptModel> GetByAbsoluteCodeAsync(IGetByAbsoluteCodeRequest request, CancellationToken cancellationToken)
            => Run(() => (IConceptModel)Map<IConcept, NewConcept>(Session.Objects.Get<IConcept>(request.AbsoluteCode) ?? throw DataNotFoundException.Concept()),
                cancellationToken);

        /// <inheritdoc />
        public Task<List<IContractsId>> GetPropertySourcesAsync(IIdentifierRequest request, CancellationToken cancellationToken)
            => Run(() => Identifiers(GetConcept(request).PropertySources), cancellationToken);

        /// <inheritdoc />
        public Task<List<IContractsId>> GetAppointersAsync(IIdentifierRequest request, CancellationToken cancellationToken)
            => Run(() => Identifiers(GetConcept(request).Appointers.Cast<IApiObject>()), cancellationToken);

        /// <inheritdoc />
        public Task<List<IContractsId>> GetSubConceptsAsync(IIdentifierRequest request, CancellationToken cancellationToken)
            => Run(() => Identifiers(GetConcept(request).SubConcepts), cancellationToken);

        /// <inheritdoc />
        public Task<List<IContractsId>> GetAllSuperConceptsAsync(IIdentifierRequest request, CancellationToken cancellationToken)
            => Run(() => Identifiers(GetConcept(request).AllSuperConcepts), cancellationToken);

        /// <inheritdoc />
        public Task<List<IContractsId>> GetAllSubConceptsAsync(IIdentifierRequest request, CancellationToken cancellationToken)
            => Run(() => Identifiers(GetConcept(request).AllSubConcepts), cancellationToken);

        /// <inheritdoc />
        public Task<List<IContractsId>> GetStatisticAsync(IIdentifierRequest request, CancellationToken cancellationToken)
            => Run(() => GetConcept(request).Statistic
                .Select(item => (IContractsId)new ContractsBase.NamedObject
                {
                    // Each statistic entry becomes a NamedObject whose Name is the entry's
                    // Message. The object type is converted between the two enums through int, so
                    // their numeric values must match.
                    ObjectId = item.ObjectId, TypeId = (Web.Api.Data.Interfaces.Enums.IdentifiableObjectType)(int)item.ObjectType, Name = item.Message
                })
                .ToList(), cancellationToken);

        /// <inheritdoc />
        public Task<IConceptModel> GetConceptAsOwnAsync(IGetConceptAsOwnRequest request, CancellationToken cancellationToken)
            => Run(() =>
            {
                // The concept is resolved first, so a missing concept is reported before a missing
                // appointer.
                var concept = GetConcept(request.Concept);
                var conceptAppointer = Session.Objects.Get<IConceptAppointer>(CreateIdentifier(request.ConceptAppointer.ObjectId, (int)request.ConceptAppointer.TypeId))
                                       ?? throw DataNotFoundException.ConceptAppointer();
                // The concept as the appointer holds it: only a concept the appointer has, with its property sources.
                if (conceptAppointer.GetAppointedConcept(concept) == null)
                    throw new BadRequestException(ErrorStrings.ConceptIsNotAppointed);

                // The mapped concept's ConceptPropertySources is replaced by the concept's own
                // sources, each mapped with the property-source mapping.
                var result = Map<IConcept, NewConcept>(concept);
                result.ConceptPropertySources = concept.ConceptPropertySources
                    .Select(source => (Web.Api.Data.Interfaces.Models.Properties.IConceptPropertySource)Map<IConceptPropertySource, NewCps>(source))
                    .ToList();
                return (IConceptModel)result;
            }, cancellationToken);

        /// <summary>
        /// Shared lookup for id-based requests. It always builds the identifier with the Concept
        /// type and ignores the request's TypeId, and it throws DataNotFoundException.Concept when
        /// nothing is found.
        /// </summary>
        private IConcept GetConcept(IContractsId identifier)
            => Session.Objects.Get<IConcept>(CreateIdentifier(identifier.ObjectId, IdentifiableObjectType.Concept)) ?? throw DataNotFoundException.Concept();

        /// <summary>
        /// Turns API objects into bare identifiers by id and type, converting the type between the
        /// enums through int. An empty input gives an empty list.
        /// </summary>
        private static List<IContractsId> Identifiers(IEnumerable<IApiObject> apiObjects)
            => apiObjects.Select(o => (IContractsId)ContractsBase.IdentifiableObject.Create(o.ObjectId,
                (Web.Api.Data.Interfaces.Enums.IdentifiableObjectType)(int)o.ObjectType)).ToList();

        /// <summary>
        /// Builds the response from AllAppointedConcepts, which covers both the appointer's own
        /// concepts and inherited ones. Each item gets its system, disabled and inherited flags set
        /// after mapping.
        /// </summary>
        private AppointedConceptsResponse MapAppointedConcepts(IConceptAppointer conceptAppointer)
        {
            var appointedConcepts = new List<IAppointedConceptModel>();

            foreach (var ac in conceptAppointer.AllAppointedConcepts)
            {
                var concept = Mapper.Map<IAppointedConcept, NewAppointedConcept>(ac);
                // Only the built-in (Permanent) storage type marks a concept as a system object.
                concept.IsSystemObject = ac.Concept.StorageType == ObjectStorageType.Permanent;
                // Disabled state is read from the overlapped object for this appointer, which is
                // where SetDisabledAsync writes it.
                concept.IsDisabled = ac.GetOverlappedAppointedConcept(conceptAppointer).IsDisabled;
                // A concept is inherited when the appointer that holds it is not the one being
                // asked about. For example, listing appointer X when a concept is held by
                // appointer Y gives IsInherited true and a ConceptAppointer that names Y.
                concept.IsInherited = !conceptAppointer.Equals(ac.ConceptAppointer);

                if (concept.IsInherited)
                {
                    // Names the appointer that actually holds the concept. Name falls back to an
                    // empty string when that appointer does not implement IAbleToHaveName.
                    concept.ConceptAppointer = new ContractsBase.NamedObject
                    {
                        ObjectId = ac.ConceptAppointer.ObjectId,
                        TypeId = (Web.Api.Data.Interfaces.Enums.IdentifiableObjectType)(int)((IApiObject)ac.ConceptAppointer).ObjectType,
                        Name = (ac.ConceptAppointer as IAbleToHaveName)?.Name ?? string.Empty
                    };
                }

                appointedConcepts.Add(concept);
            }

            return new AppointedConceptsResponse { AppointedConcepts = appointedConcepts };
        }
    }

    /// <summary>
    /// The appointed concepts of one appointer, its own and inherited ones.
    /// </summary>
    public class AppointedConceptsResponse : IAppointedConceptsResponse
    {
        /// <summary>
        /// Starts as an empty list, so a new response never has a null AppointedConcepts.
        /// </summary>
        public List<IAppointedConceptModel> AppointedConcepts { get; set; } = new();
    }
}
