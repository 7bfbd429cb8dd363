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

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data
{
    public class ConceptRepository: BaseRepository<Concept>, IConceptRepository
    {
        public ILogger<ConceptRepository> Logger { get; }
        public ConceptRepository(ILogger<ConceptRepository> logger, IPolynomApiMapper mapper, ISession session) : base(mapper, session)
        {
            Logger = logger;
        }

        public override async Task<Concept> GetByIdAsync([NotNull] IIdentifiableObject identifier, CancellationToken cancellationToken = default)
        {
            // The mapping callback does nothing, so the base helper's own mapping produces the
            // result.
            return await GetByIdentifierAsync<IElement>(identifier, (_, _) => { }, cancellationToken);
        }


        [SuppressMessage("ReSharper", "AsyncConverter.AwaitMayBeElided")]
        public async Task<Concept> GetByUidAsync([NotNull] string uid, CancellationToken cancellationToken = default)
        {
            return await Run(
                () => {
                                             // Guid.Parse throws FormatException for a malformed
                                             // uid. That exception is raised inside Run rather
                                             // than as a not-found error.
                                             Guid guid = Guid.Parse(uid);
                                             var concept = Session.Objects.Get<IConcept>(guid);

                                             if (concept == null)
                                             {
                                                 throw new DataNotFoundException();
                                             }

                                             return Map<IConcept, Concept>(concept);
                                        }, cancellationToken);
        }

        [SuppressMessage("ReSharper", "AsyncConverter.AwaitMayBeElided")]
        public async Task<Concept> GetByCodeAsync([NotNull] string code, CancellationToken cancellationToken = default)
        {
            return await Run(
                                             () => {
                                                            var concept = Session.Objects.GetByCode<IConcept>(code);

                                                            if (concept == null)
                                                            {
                                                                throw new DataNotFoundException();
                                                            }

                                                            return Map<IConcept, Concept>(concept);
                                                   }, cancellationToken);
        }

        [SuppressMessage("ReSharper", "AsyncConverter.AwaitMayBeElided")]
        public async Task<PaginatedList<Concept>> GetAllAsync(string? filterString, int pageNumber, int pageSize, CancellationToken cancellationToken = default)
        {
            return await Run(
                                             () => {
                                                       var items = Session.Objects.AllConcepts.AsEnumerable();
                                                       // The total is taken before filtering, so it counts
                                                       // every concept, not just the ones matching the
                                                       // filter. Paging metadata built from it reflects the
                                                       // unfiltered set.
                                                       var totalCount = Session.Objects.AllConcepts.Count;

                                                       if (!string.IsNullOrEmpty(filterString))
                                                           items = items.Where(x => ((IAbleToHaveChangeableName)x).Name.Contains(filterString!, StringComparison.InvariantCultureIgnoreCase));

                                                       // Paging applies only when both values are positive.
                                                       // Zero or a negative value returns every (filtered)
                                                       // item. Pages are 1-based: page 3 with size 20 skips
                                                       // 40 and takes 20.
                                                       if (pageNumber > 0 && pageSize > 0)
                                                           items = items.Skip((pageNumber - 1) * pageSize).Take(pageSize);

                                                       return new PaginatedList<Concept>(items.Select(x => Mapper.Map<IConcept, Concept>(x)).ToList(), totalCount, pageNumber, pageSize);
                                                   }, cancellationToken);
        }

        /// <summary>
        /// Fields the enumerator's current concept into the flat result list and advances endIndex
        /// by one per node. The filter string and options are accepted but never consulted here, so
        /// every node reached is added.
        /// </summary>
        public void ProcessClassificationTreeNode(IEnumerator<IConcept> enumerator, List<Concept> concepts, string filterString, ConceptClassificationTreeOptions filterOptions, ref int endIndex)
        {
            var concept = enumerator.Current;

            var contract = Mapper.Map<Concept>(concept);
            concepts.Add(contract);
            endIndex++;
        }

        [SuppressMessage("ReSharper", "AsyncConverter.AwaitMayBeElided")]
        public async Task<Concept> CreateAsync(int? parentId, string name, CancellationToken cancellationToken = default)
        {
            // A null or zero parent id creates a root concept. Any other value creates a
            // sub-concept under that parent.
            if (!parentId.HasValue || parentId == 0)
            {
                return await Run(
                                                 () => {
                                                                var concept = Repository.Transaction(Session, () => Session.Objects.CreateConcept(name));
                                                                return Map<IConcept, Concept>(concept);
                                                       }, cancellationToken);
            }

            // The parent is looked up before Run and outside it, so a missing parent throws
            // synchronously, before any task is awaited.
            var parentConcept = Session.Objects.Get<IConcept>(CreateIdentifier(parentId.Value, IdentifiableObjectType.Scheme));

            if (parentConcept == null)
            {
                throw DataNotFoundException.Concept();
            }

            return await Run(
                                             () => {
                                                        var concept = Repository.Transaction(Session, () => parentConcept.CreateSubConcept(name));

                                                        return Map<IConcept, Concept>(concept);
                                                   }, cancellationToken);
        }

        [SuppressMessage("ReSharper", "AsyncConverter.AwaitMayBeElided")]
        public async Task<IReadOnlyList<AppointedConcept>> GetByConceptAppointerAsync(IdentifiableObject conceptAppointer, CancellationToken cancellationToken = default)
        {
            return await Run(() => {
                                             var api = Session.Objects.Get<IConceptAppointer>(CreateIdentifier(conceptAppointer.ObjectId, conceptAppointer.TypeId));

                                             if (api == null)
                                             {
                                                 throw DataNotFoundException.ConceptAppointer();
                                             }

                                             return MapAppointedConcepts(api);
                                        }, cancellationToken);
        }

        [SuppressMessage("ReSharper", "AsyncConverter.AwaitMayBeElided")]
        public async Task<bool> GetOrderDirectionAsync(IdentifiableObject conceptAppointer, CancellationToken cancellationToken = default)
        {
            return await Run(
                                             () => {
                                                        var api = Session.Objects.Get<IConceptAppointer>(CreateIdentifier(conceptAppointer.ObjectId, conceptAppointer.TypeId));

                                                        if (api == null)
                                                        {
                                                            throw DataNotFoundException.ConceptAppointer();
                                                        }

                                                        return api.IsReverseOrder;
                                                   }, cancellationToken);
        }

        [SuppressMessage("ReSharper", "AsyncConverter.AwaitMayBeElided")]
        public async Task<IReadOnlyList<AppointedConcept>> ChangeOrderDirectionAsync(IdentifiableObject conceptAppointer, bool isReverseOrder, CancellationToken cancellationToken = default)
        {
            return await Run(
                                             () => {
                                                        var apiConceptAppointer = Session.Objects.Get<IConceptAppointer>(CreateIdentifier(conceptAppointer.ObjectId, conceptAppointer.TypeId));

                                                        if (apiConceptAppointer == null)
                                                        {
                                                            throw DataNotFoundException.ConceptAppointer();
                                                        }

                                                        // The returned list is mapped after the transaction,
                                                        // so it reflects the new order direction.
                                                        Repository.Transaction(Session, () => apiConceptAppointer.IsReverseOrder = isReverseOrder);
                                                        return MapAppointedConcepts(apiConceptAppointer);
                                                   }, cancellationToken);
        }

        [SuppressMessage("ReSharper", "AsyncConverter.AwaitMayBeElided")]
        public async Task RemoveAppointedConceptAsync(IdentifiableObject conceptAppointer, int conceptId, CancellationToken cancellationToken = default)
        {
            await Run( () => {
                                                        var apiConceptAppointer = Session.Objects.Get<IConceptAppointer>(CreateIdentifier(conceptAppointer.ObjectId, conceptAppointer.TypeId));

                                                        if (apiConceptAppointer == null)
                                                        {
                                                            throw DataNotFoundException.ConceptAppointer();
                                                        }

                                                        var apiConcept = Session.Objects.Get<IConcept>(CreateIdentifier(conceptId, IdentifiableObjectType.Scheme));

                                                        if (apiConcept == null)
                                                        {
                                                            throw DataNotFoundException.Concept();
                                                        }

                                                        // Removal is only allowed for a concept that is
                                                        // currently appointed. Otherwise the request fails
                                                        // as a bad request rather than being ignored.
                                                        if (apiConceptAppointer.Concepts.Contains(apiConcept))
                                                        {
                                                            Repository.Transaction(Session, () => apiConceptAppointer.RemoveAppointedConcept(apiConcept));
                                                            return;
                                                        }

                                                        throw new BadRequestException(ErrorStrings.ConceptIsNotAppointed);
                                                   }, cancellationToken);
        }

        [SuppressMessage("ReSharper", "AsyncConverter.AwaitMayBeElided")]
        public async Task<IReadOnlyList<AppointedConcept>> AddAppointedConcept(IdentifiableObject conceptAppointer, int conceptId, CancellationToken cancellationToken = default)
        {
            return await Run(
                                             () => {
                                                        var apiConceptAppointer = Session.Objects.Get<IConceptAppointer>(CreateIdentifier(conceptAppointer.ObjectId, conceptAppointer.TypeId));

                                                        if (apiConceptAppointer == null)
                                                        {
                                                            throw DataNotFoundException.ConceptAppointer();
                                                        }

                                                        var apiConcept = Session.Objects.Get<IConcept>(CreateIdentifier(conceptId, IdentifiableObjectType.Scheme));

                                                        if (apiConcept == null)
                                                        {
                                                            throw DataNotFoundException.Concept();
                                                        }

                                                        // Appointing the same concept twice is rejected, so
                                                        // an appointer never holds a concept twice through
                                                        // this path.
                                                        if (apiConceptAppointer.Concepts.Contains(apiConcept))
                                                        {
                                                            throw new BadRequestException(ErrorStrings.ConceptIsAlreadyAppointed);
                                                        }

                                                        Repository.Transaction(Session, () => apiConceptAppointer.AddAppointedConcept(apiConcept));
                                                        return MapAppointedConcepts(apiConceptAppointer);
                                                   }, cancellationToken);
        }

        [SuppressMessage("ReSharper", "AsyncConverter.AwaitMayBeElided")]
        public async Task SetAsInheritableAsync(int appointedConceptId, bool isInheritable, CancellationToken cancellationToken = default)
        {
            await Run(
                                             () => {
                                                        var appointedConcept = Session.Objects.Get<IAppointedConcept>(CreateIdentifier(appointedConceptId, IdentifiableObjectType.AppointedConcept));

                                                        if (appointedConcept == null)
                                                        {
                                                            throw DataNotFoundException.AppointedConcept();
                                                        }

                                                        Repository.Transaction(Session, () => appointedConcept.IsInheritable = isInheritable);
                                                   }, cancellationToken);
        }

        [SuppressMessage("ReSharper", "AsyncConverter.AwaitMayBeElided")]
        public async Task SetAsMandatoryAsync(int appointedConceptId, bool isMandatory, CancellationToken cancellationToken = default)
        {
            await Run(
                                             () => {
                                                        var appointedConcept = Session.Objects.Get<IAppointedConcept>(CreateIdentifier(appointedConceptId, IdentifiableObjectType.AppointedConcept));

                                                        if (appointedConcept == null)
                                                        {
                                                            throw DataNotFoundException.AppointedConcept();
                                                        }

                                                        Repository.Transaction(Session, () => appointedConcept.IsMandatory = isMandatory);
                                                   }, cancellationToken);
        }

        [SuppressMessage("ReSharper", "AsyncConverter.AwaitMayBeElided")]
        public async Task SetAsDisabledAsync(IdentifiableObject conceptAppointerIdentifier, int appointedConceptId, bool isDisabled, CancellationToken cancellationToken = default)
        {
            await Run(() => {
                                                        var conceptAppointer = Session.Objects.Get<IConceptAppointer>(CreateIdentifier(conceptAppointerIdentifier.ObjectId, conceptAppointerIdentifier.TypeId));

                                                        if (conceptAppointer == null)
                                                        {
                                                            throw DataNotFoundException.ConceptAppointer();
                                                        }

                                                        var appointedConcept = Session.Objects.Get<IAppointedConcept>(CreateIdentifier(appointedConceptId, IdentifiableObjectType.AppointedConcept));

                                                        if (appointedConcept == null)
                                                        {
                                                            throw DataNotFoundException.AppointedConcept();
                                                        }

                                                        // The flag is set on the entry that overlaps the
                                                        // given appointed concept for this appointer, not on
                                                        // the looked-up entry itself. This lets an inherited
                                                        // entry be disabled per appointer.
                                                        Repository.Transaction(Session, () => conceptAppointer.GetOverlappedAppointedConcept(appointedConcept).IsDisabled = isDisabled);
                                                   }, cancellationToken);
        }

        [SuppressMessage("ReSharper", "AsyncConverter.AwaitMayBeElided")]
        public async Task<IReadOnlyList<ConceptPropertySource>> GetConceptPropertySourcesAsync(int conceptId, CancellationToken cancellationToken = default)
        {
            return await Run(
                                             () => {
                                                        var concept = Session.Objects.Get<IConcept>(CreateIdentifier(conceptId, IdentifiableObjectType.Scheme));

                                                        if (concept == null)
                                                        {
                                                            throw DataNotFoundException.Concept();
                                                        }

                                                        var conceptPropertySources = new List<ConceptPropertySource>();

                                                        foreach (var propertySource in concept.ConceptPropertySources)
                                                        {
                                                            var conceptPropertySource = Mapper.Map<IConceptPropertySource, ConceptPropertySource>(propertySource);

                                                            // The owner name is resolved only for inherited
                                                            // sources, and the link end name only for linked
                                                            // ones. Each relies on its object being present in
                                                            // exactly that case.
                                                            if (conceptPropertySource.IsInherited)
                                                            {
                                                                conceptPropertySource.PropertySource.OwnerContractName = ((IAbleToHaveChangeableName)propertySource.PropertySource.OwnerContract).Name;
                                                            }

                                                            if (conceptPropertySource.PropertySource.IsLinked)
                                                            {
                                                                conceptPropertySource.PropertySource.LinkDefinitionEndName = ((IAbleToHaveChangeableName)propertySource.PropertySource.LinkDefinitionEnd).Name;
                                                            }

                                                            conceptPropertySources.Add(conceptPropertySource);
                                                        }

                                                        return conceptPropertySources;
                                                   }, cancellationToken);
        }

        [SuppressMessage("ReSharper", "AsyncConverter.AwaitMayBeElided")]
        public async Task EditPositions(IdentifiableObject conceptAppointerIdentifier, List<int> appointedConceptsIdentifiers, CancellationToken cancellationToken = default)
        {
            await Run(
                                             () => {
                                                        var conceptAppointer = Session.Objects.Get<IConceptAppointer>(CreateIdentifier(conceptAppointerIdentifier.ObjectId, conceptAppointerIdentifier.TypeId));

                                                        if (conceptAppointer == null)
                                                        {
                                                            throw DataNotFoundException.ConceptAppointer();
                                                        }

                                                        Repository.Transaction(Session, () => {
                                                                                  // The offset only grows with predefined entries met
                                                                                  // so far, so a predefined entry that follows user
                                                                                  // entries shifts the positions of the entries after
                                                                                  // it.
                                                                                  int position = 0;

                                                                                  foreach (var appointedConcept in conceptAppointer.AppointedConcepts)
                                                                                  {
                                                                                      if (appointedConcept.IsPredefined)
                                                                                      {
                                                                                          ++position;
                                                                                          continue;
                                                                                      }

                                                                                      // Each non-predefined entry must appear in the list.
                                                                                      // A missing id throws inside the transaction, so the
                                                                                      // positions already assigned in this pass are part
                                                                                      // of a failed transaction. Ids in the list that
                                                                                      // match no entry are ignored.
                                                                                      var index = appointedConceptsIdentifiers.FindIndex(x => x == appointedConcept.ObjectId);

                                                                                      if (index == -1)
                                                                                      {
                                                                                          throw new InvalidObjectTypeException(ErrorStrings.AppointedConceptsList);
                                                                                      }

                                                                                      // Predefined entries keep their slot and only push
                                                                                      // the offset forward. The others are placed after
                                                                                      // them in the order given by the caller's list. For
                                                                                      // example, with two predefined entries ahead and a
                                                                                      // caller list [7, 3], entry 3 gets position 2 + 1 =
                                                                                      // 3 and entry 7 gets 2 + 0 = 2.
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
                                                        var concept = Session.Objects.Get<IConcept>(CreateIdentifier(conceptId, IdentifiableObjectType.Scheme));

                                                        if (concept == null)
                                                        {
                                                            throw DataNotFoundException.Concept();
                                                        }

                                                        var propertySource = concept.GetPropertySource(propDefCode);

                                                        if (propertySource == null)
                                                        {
                                                            throw DataNotFoundException.PropertySource();
                                                        }

                                                        return Mapper.Map<PropertySource>(propertySource);
                                                   }, cancellationToken);
        }

        private List<AppointedConcept> MapAppointedConcepts(IConceptAppointer conceptAppointer)
        {
            var appointedConcepts = new List<AppointedConcept>();

            // Includes entries inherited from other appointers as well as this appointer's own.
            foreach (var ac in conceptAppointer.AllAppointedConcepts)
            {
                var concept = Mapper.Map<IAppointedConcept, AppointedConcept>(ac);
                // Only the PolymodelAndProspector storage type marks a concept as a system object.
                concept.IsSystemObject = ac.Concept.StorageType == ObjectStorageType.PolymodelAndProspector;
                // The disabled state is read from the entry that overlaps this appointer, so the
                // same inherited concept can be disabled in one appointer and enabled in another.
                concept.IsDisabled = ac.GetOverlappedAppointedConcept(conceptAppointer).IsDisabled;
                // An entry counts as inherited when its owning appointer is not this one. Only
                // then is the owner's name filled, and it is null when the owner has no name.
                concept.IsInherited = !conceptAppointer.Equals(ac.ConceptAppointer);

                if (concept.IsInherited)
                {
                    concept.ConceptAppointerName = (ac.ConceptAppointer as IAbleToHaveName)?.Name;
                }

                appointedConcepts.Add(concept);
            }

            return appointedConcepts;
        }
    }
}
