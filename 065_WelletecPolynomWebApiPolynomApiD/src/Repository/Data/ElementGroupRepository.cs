/*
 * Serves element groups from a session-backed object store, both as ElementGroup data objects and,
 * through explicit interface members, as web models. Each read runs inside the base class's Run
 * helper. It fetches the native group or catalog by a typed identifier and throws a not-found
 * exception when the session returns null. The native object then goes through the mapper, after
 * which path, count, applicability and icon fields are filled in. Writes (create, edit, delete)
 * are wrapped in Repository.Transaction on the same session, and the explicit interface members
 * only translate requests into ids or ElementGroup instances before converting the results.
 */
using Welletec.Polynom.Api;

using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Microsoft.Extensions.Logging;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Statistics;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Element;
using IWebElementGroup = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification.IElementGroup;
using IWebIdentifiable = Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base.IIdentifiableObject;
using IdentifiableObject = Welletec.Polynom.Web.Api.Data.Base.IdentifiableObject;
using IdentifiableObjectType = Welletec.Polynom.Web.Api.Data.Base.IdentifiableObjectType;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data
{
    public class ElementGroupRepository : LocateableObjectRepository<ElementGroup>, IElementGroupDataService
    {
        public ILogger<ElementGroupRepository> Logger { get; }

        public ElementGroupRepository(
            ILogger<ElementGroupRepository> logger,
            IPolynomApiMapper mapper,
            ISession session)
            : base(mapper, session) 
        {
            this.Logger = logger;
        }
        /// <summary>
        /// When the group hangs directly off a catalog, the path is the catalog's Reference
        /// followed by the catalog itself. Otherwise it is the parent group's own path, so the
        /// group never appears in its own path.
        /// </summary>
        public static List<NamedObject> GetPath(IGroup group, IPolynomApiMapper mapper)
        {
            if (group.ParentGroup == null)
            {
                return mapper.Map(new List<IApiObject>
                {
                    group.ParentCatalog.Reference,
                    group.ParentCatalog
                });
            }
            else
            {
                return mapper.Map(group.ParentGroup.GetPath());
            }
        }

        /// <summary>
        /// Counts direct children only: 2 subgroups and 5 elements give 7. Deeper levels are not
        /// included, unlike the recursive totals in GetStatisticsAsync.
        /// </summary>
        private int GetCount(IGroup group)
        {
            return group.Groups.Count + group.Elements.Count;
        }

        /// <summary>
        /// Two-step mapping: the mapper copies the fields it knows, then the overload below adds
        /// the derived ones.
        /// </summary>
        private ElementGroup Map(IGroup source)
        {
            var result = Mapper.Map<IGroup, ElementGroup>(source);
            Map(source, result);

            return result;
        }

        /// <summary>
        /// HasObjects looks at elements only. A group holding subgroups but no elements gets a
        /// nonzero Count while HasObjects is false.
        /// </summary>
        private void Map(IGroup source, ElementGroup destination)
        {
            destination.Path = GetPath(source, Mapper);
            destination.Count = GetCount(source);
            destination.HasObjects = source.Elements.Count > 0;
            destination.Applicability = Mapper.MapApplicability(source);
            destination.IconCode = Mapper.MapIconCode(source);
        }

        public override Task<ElementGroup> GetByLocationAsync(string location, CancellationToken cancellationToken = default)
        {
            // Map is passed as a method group; the base helper resolves the location to an IGroup
            // and hands it to Map.
            return GetLocateableObjectAsync<IGroup>(location, Map, cancellationToken);
        }

        public override Task<ElementGroup> GetByIdAsync(IIdentifiableObject identifier, CancellationToken cancellationToken = default)
        {
            return GetByIdentifierAsync<IGroup>(identifier, Map, cancellationToken);
        }

        public Task<ElementGroup> GetByUidAsync(string uid, CancellationToken cancellationToken = default)
        {
            return Run(() =>
            {
                // Guid.Parse throws for a null or malformed uid, so such input surfaces as that
                // exception rather than as not-found.
                Guid guid = Guid.Parse(uid);
                var apiObject = Session.Objects.Get<IGroup>(guid);
                if (apiObject == null)
                {
                    throw new Web.Exceptions.DataNotFoundException();
                }

                // The generic mapping supplies the copied fields, and the private overload then
                // adds path, count, applicability and icon code.
                var result = Map<IGroup, ElementGroup>(apiObject);
                Map(apiObject, result);

                return result;
            }, cancellationToken);
        }

        public async Task<IReadOnlyList<ElementGroup>> GetByGroupAsync(int elementGroupId, CancellationToken cancellationToken = default)
        {
            return await Run(() =>
            {
                var @group = Session.Objects.Get<IGroup>(CreateIdentifier(elementGroupId, IdentifiableObjectType.Group));
                if (@group == null)
                {
                    throw Web.Exceptions.DataNotFoundException.ElementGroup();
                }

                // A null or empty subgroup collection yields a new empty list instead of an
                // exception. Only immediate subgroups are returned, not deeper levels.
                if (@group.Groups == null || @group.Groups.Count == 0)
                {
                    return new List<ElementGroup>();
                }

                return @group.Groups.Select(Map).ToList();
            }, cancellationToken);
        }

        public async Task<IReadOnlyList<ElementGroup>> GetByCatalogAsync(int elementCatalogId, CancellationToken cancellationToken = default)
        {
            return await Run(() =>
            {
                // Same shape as GetByGroupAsync, but the parent is looked up as a catalog and a
                // missing one raises the catalog-specific not-found exception.
                var catalog = Session.Objects.Get<ICatalog>(CreateIdentifier(elementCatalogId, IdentifiableObjectType.Catalog));
                if (catalog == null)
                {
                    throw Web.Exceptions.DataNotFoundException.ElementCatalog();
                }

                if (catalog.Groups == null || catalog.Groups.Count == 0)
                {
                    return new List<ElementGroup>();
                }

                return catalog.Groups.Select(Map).ToList();
            }, cancellationToken);
        }

        public async Task<int> GetElementsCount(int elementGroupId, CancellationToken cancellationToken = default)
        {
            return await Run(() =>
            {
                var @group = Session.Objects.Get<IGroup>(CreateIdentifier(elementGroupId, IdentifiableObjectType.Group));

                if (@group == null)
                {
                    throw new Web.Exceptions.DataNotFoundException();
                }

                // Only elements directly in this group are counted; elements inside its subgroups
                // are not.
                return @group.Elements.Count;
            }, cancellationToken);
        }

        public async Task<ElementGroup> CreateAsync(IdentifiableObject parentId, string name, CancellationToken cancellationToken = default)
        {
            return await Run(() =>
            {
                // The caller's identifier carries both object id and type, so the parent may be a
                // catalog or a group. Which create call applies is decided below by the runtime
                // type of the returned object.
                var parent = Session.Objects.Get<IApiObject>(CreateIdentifier(parentId.ObjectId, parentId.TypeId));

                if (parent == null)
                {
                    throw new Web.Exceptions.DataNotFoundException();
                }

                IGroup newGroup;
                // Only catalogs and groups can own groups. Any other object found under the id
                // throws an invalid-type exception before anything is written.
                if (parent is ICatalog catalog)
                {
                    // The group returned by the transaction is the one mapped below, so mapping
                    // happens only after the transaction has returned.
                    newGroup = Repository.Transaction(Session, () => catalog.CreateGroup(name));
                }
                else if (parent is IGroup group)
                {
                    newGroup = Repository.Transaction(Session, () => group.CreateGroup(name));
                }
                else
                {
                    throw Web.Exceptions.DataNotFoundException.InvalidType();
                }

                return Map(newGroup);
            }, cancellationToken);
        }

        public async Task DeleteAsync(int elementGroupId, CancellationToken cancellationToken = default)
        {
            await Run(() =>
            {
                var elementGroupToDelete = Session.Objects.Get<IGroup>(CreateIdentifier(elementGroupId, IdentifiableObjectType.Group));
                if (elementGroupToDelete == null)
                {
                    throw Web.Exceptions.DataNotFoundException.ElementGroup();
                }

                // The native Delete runs inside a transaction that is also given the cancellation
                // token; nothing is returned.
                Repository.Transaction(Session, () => elementGroupToDelete.Delete(), cancellationToken);
            }, cancellationToken);
        }

        /// <summary>
        /// Recursive walk. For each subgroup it adds that subgroup's direct elements to
        /// AllObjectsCount and then descends into it. After the loop it adds this level's subgroup
        /// count to SubGroupsCount. Example: root has A (3 elements, one subgroup C with 2
        /// elements) and B (1 element). AllObjectsCount gains 3 + 2 + 1 = 6. SubGroupsCount gains 0
        /// for C, 1 for A, 0 for B and 2 for root, for a total of 3. Recursion depth equals nesting
        /// depth.
        /// </summary>
        static void FillSubGroupsInfo(IGroup elementGroup, GroupStatistics groupStatistics)
        {
            foreach (var groupElement in elementGroup.Groups)
            {
                groupStatistics.AllObjectsCount += groupElement.Elements.Count;
                FillSubGroupsInfo(groupElement, groupStatistics);
            }

            groupStatistics.SubGroupsCount += elementGroup.Groups.Count;
        }

        public async Task<GroupStatistics> GetStatisticsAsync(int elementGroupId, CancellationToken cancellationToken = default)
        {
            return await Run(() =>
            {
                var @group = Session.Objects.Get<IGroup>(CreateIdentifier(elementGroupId, IdentifiableObjectType.Group));
                if (@group == null)
                {
                    throw Web.Exceptions.DataNotFoundException.ElementGroup();
                }

                // GroupsCount and ObjectsCount describe the direct level only. AllObjectsCount is
                // seeded with the root's own elements so that the walk only has to add
                // descendants, and the walk accumulates SubGroupsCount onto this object.
                var result = new GroupStatistics()
                {
                    GroupsCount = @group.Groups.Count,
                    ObjectsCount = @group.Elements.Count,
                    AllObjectsCount = @group.Elements.Count,
                };
                FillSubGroupsInfo(@group, result);

                return result;
            }, cancellationToken);
        }

        public async Task<ElementGroup> EditAsync(ElementGroup elementGroup, CancellationToken cancellationToken = default)
        {
            return await Run(() =>
            {
                var apiElementGroup = Session.Objects.Get<IGroup>(CreateIdentifier(elementGroup.ObjectId, IdentifiableObjectType.Group));
                if (apiElementGroup == null)
                {
                    throw Web.Exceptions.DataNotFoundException.ElementGroup();
                }

                Repository.Transaction(Session, () =>
                {
                    // Each check treats one value as "leave unchanged": an empty name, a null
                    // description, icon code 0 and a null IsEntry. A description can therefore be
                    // cleared with an empty string, but a name cannot be set to empty and icon
                    // code 0 is never written.
                    if (!string.IsNullOrEmpty(elementGroup.Name))
                    {
                        apiElementGroup.Name = elementGroup.Name;
                    }
                    if (elementGroup.Description != null)
                    {
                        apiElementGroup.Description.Value = elementGroup.Description;
                    }
                    if (elementGroup.IconCode != 0)
                    {
                        apiElementGroup.IconCode = elementGroup.IconCode;
                    }
                    if (elementGroup.IsEntry != null)
                    {
                        apiElementGroup.IsEntry = (bool)elementGroup.IsEntry;
                    }
                }, cancellationToken);

                // Mapping runs after the transaction, so the result reflects the values just
                // written to the native group.
                return Map(apiElementGroup);
            }, cancellationToken);
        }

        #region IElementGroupDataService

        /// <summary>
        /// Converts the data object to the web model; every explicit interface member below that
        /// returns a group goes through this.
        /// </summary>
        private IWebElementGroup ToModel(ElementGroup group) => Map<ElementGroup, Web.Api.Data.Models.Classification.ElementGroup>(group);

        /// <summary>
        /// ObjectId passes through unchanged, and the web type id is cast to
        /// IdentifiableObjectType.
        /// </summary>
        private static IdentifiableObject ToIdentifier(IWebIdentifiable identifier)
            => IdentifiableObject.Create(identifier.ObjectId, (IdentifiableObjectType)identifier.TypeId);

        /// <summary>
        /// Explicit interface members from here on delegate to the public methods above and convert
        /// their results, so lookups and not-found handling live in one place.
        /// </summary>
        async Task<IWebElementGroup> ILocateableDataService<IWebElementGroup>.GetByLocationAsync(string location,
            CancellationToken cancellationToken)
            => ToModel(await GetByLocationAsync(location, cancellationToken));

        /// <summary>
        /// Resolved by the base class once the web identifier is turned into an IdentifiableObject.
        /// </summary>
        Task<string> ILocateableDataService<IWebElementGroup>.GetDefaultLocationAsync(IWebIdentifiable identifier,
            CancellationToken cancellationToken)
            => GetDefaultLocationAsync(ToIdentifier(identifier), cancellationToken);

        async Task<IWebElementGroup> IBaseDataService<IWebElementGroup>.GetByIdAsync(IGetByIdRequest request,
            CancellationToken cancellationToken)
            => ToModel(await GetByIdAsync(ToIdentifier(request), cancellationToken));

        async Task<IWebElementGroup> IElementGroupDataService.GetByUidAsync(string uid, CancellationToken cancellationToken)
            => ToModel(await GetByUidAsync(uid, cancellationToken));

        /// <summary>
        /// Each returned group is converted separately; an empty list stays empty.
        /// </summary>
        async Task<List<IWebElementGroup>> IElementGroupDataService.GetByGroupAsync(IIdentifierRequest request,
            CancellationToken cancellationToken)
            => (await GetByGroupAsync(request.ObjectId, cancellationToken)).Select(ToModel).ToList();

        async Task<List<IWebElementGroup>> IElementGroupDataService.GetByCatalogAsync(IIdentifierRequest request,
            CancellationToken cancellationToken)
            => (await GetByCatalogAsync(request.ObjectId, cancellationToken)).Select(ToModel).ToList();

        /// <summary>
        /// The count needs no conversion and is passed straight through.
        /// </summary>
        Task<int> IElementGroupDataService.GetElementsCount(IIdentifierRequest request, CancellationToken cancellationToken)
            => GetElementsCount(request.ObjectId, cancellationToken);

        /// <summary>
        /// Statistics are mapped to the web statistics model, not through ToModel.
        /// </summary>
        async Task<IGroupStatistics> IElementGroupDataService.GetStatisticsAsync(IIdentifierRequest request,
            CancellationToken cancellationToken)
            => Map<GroupStatistics, Web.Api.Data.Models.Statistics.GroupStatistics>(
                await GetStatisticsAsync(request.ObjectId, cancellationToken));

        /// <summary>
        /// The request's ParentGroup may name a catalog or a group, and CreateAsync chooses the
        /// create call by the object's type.
        /// </summary>
        async Task<IWebElementGroup> IElementGroupDataService.CreateAsync(ICreateElementGroupRequest request,
            CancellationToken cancellationToken)
            => ToModel(await CreateAsync(ToIdentifier(request.ParentGroup), request.Name, cancellationToken));

        /// <summary>
        /// The fields the request sets are written as EditAsync writes them; an unset field keeps its value.
        /// </summary>
        async Task<IWebElementGroup> IElementGroupDataService.UpdateAsync(IUpdateElementGroupRequest request,
            CancellationToken cancellationToken)
            => ToModel(await EditAsync(new ElementGroup
            {
                ObjectId = request.ObjectId,
                TypeId = (IdentifiableObjectType)request.TypeId,
                Name = request.Name.GetValueOrDefault() ?? string.Empty,
                Description = request.Description.HasValue ? request.Description.Value ?? string.Empty : null,
                IconCode = request.IconCode.GetValueOrDefault(),
                IsEntry = request.IsEntry.HasValue ? request.IsEntry.Value : null
            }, cancellationToken));

        /// <summary>
        /// Only ObjectId is used; the type is fixed to group inside DeleteAsync.
        /// </summary>
        Task IElementGroupDataService.DeleteAsync(IDeleteRequest request, CancellationToken cancellationToken)
            => DeleteAsync(request.ObjectId, cancellationToken);

        #endregion
    }
}
