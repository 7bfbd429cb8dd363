/*
 * Turns viewpoint groups held in the Polynom API session into repository models, and creates,
 * edits and deletes them there. Reads fetch API objects from Session, either directly or through
 * base-class helpers. Each result then goes through Map, which adds the path, child count, a
 * has-viewpoints flag and the icon code. Writes run inside Transaction on the same Session and map
 * the changed object afterwards. The explicit IViewpointGroupDataService members at the end wrap
 * these methods: they turn request objects into ids or identifiers, and they turn repository
 * models into web models through ToModel.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Welletec.Polynom.Web.Exceptions;
using Microsoft.Extensions.Logging;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Extensions;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Statistics;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Viewpoint;
using IWebViewpointGroup = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification.IViewpointGroup;
using IWebIdentifiable = Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base.IIdentifiableObject;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data
{
	public class ViewpointGroupRepository : LocateableObjectRepository<ViewpointGroup>, IViewpointGroupDataService
	{
		public ILogger<ViewpointGroupRepository> Logger { get; }

		public ViewpointGroupRepository(
			ILogger<ViewpointGroupRepository> logger,
			IPolynomApiMapper mapper,
			ISession session) : base(mapper, session)
		{
			Logger = logger;
		}

		/// <summary>
		/// The path for a group directly under a catalog is the catalog's Reference followed by the
		/// catalog itself. For a nested group it is the parent group's own GetPath result, mapped.
		/// In both branches the path ends at the parent and does not include the group itself.
		/// </summary>
		public static List<NamedObject> GetPath(IViewpointGroup viewpointGroup, IPolynomApiMapper mapper)
		{
			if (viewpointGroup.ParentGroup is null)
			{
				return mapper.Map(new List<IApiObject> { viewpointGroup.ParentCatalog.Reference, viewpointGroup.ParentCatalog });
			}
			else
			{
				return mapper.Map(viewpointGroup.ParentGroup.GetPath());
			}
		}

		/// <summary>
		/// Counts direct children only. For example, 2 subgroups and 3 viewpoints give 5, and items
		/// deeper in the tree are not added.
		/// </summary>
		private int GetCount(IViewpointGroup viewpointGroup)
		{
			return viewpointGroup.ViewpointGroups.Count + viewpointGroup.Viewpoints.Count;
		}

		/// <summary>
		/// The mapper builds the base object and the overload below fills the derived fields. This
		/// single-argument form is what the base-class lookups and the Select calls receive as
		/// their conversion.
		/// </summary>
		private ViewpointGroup Map(IViewpointGroup source)
		{
			var destination = Mapper.Map<IViewpointGroup, ViewpointGroup>(source);
			Map(source, destination);

			return destination;
		}

		private void Map(IViewpointGroup source, ViewpointGroup destination)
		{
			destination.Path = GetPath(source, Mapper);
			destination.Count = GetCount(source);
			// HasObjects looks only at viewpoints, so a group holding 2 subgroups and no
			// viewpoints has Count 2 but HasObjects false.
			destination.HasObjects = source.Viewpoints.Any();
			destination.IconCode = Mapper.MapIconCode(source);
		}

		public override async Task<ViewpointGroup> GetByLocationAsync(string location, CancellationToken cancellationToken = default)
		{
			return await GetLocateableObjectAsync<IViewpointGroup>(location, Map, cancellationToken);
		}

        public override async Task<ViewpointGroup> GetByIdAsync(IIdentifiableObject identifier, CancellationToken cancellationToken = default)
        {
            return await GetByIdentifierAsync<IViewpointGroup>(identifier, Map, cancellationToken);
        }

        public async Task<ViewpointGroup?> GetByUidAsync(string uid, CancellationToken cancellationToken = default)
        {
            // The ViewpointGroup not-found exception is handed to the base helper for the case
            // where no object has this uid.
            return await GetByGuidAsync<IViewpointGroup>(uid, DataNotFoundException.ViewpointGroup(), Map, cancellationToken);
        }

        public async Task<IReadOnlyList<ViewpointGroup>> GetByGroupAsync(int groupId, CancellationToken cancellationToken = default)
        {
            return await Run(
                () =>
                {
                    // A missing group id throws, but an existing group without subgroups yields an
                    // empty list rather than an error.
                    var group = Session.Objects.Get<IViewpointGroup>(CreateIdentifier(groupId, IdentifiableObjectType.ViewpointGroup)) ??
                        throw DataNotFoundException.ViewpointGroup();

                    // An empty list comes back both when the collection is null and when it has no
                    // items.
                    if (group.ViewpointGroups == null || group.ViewpointGroups?.Count == 0)
                        return new List<ViewpointGroup>();

                    return group.ViewpointGroups.Select(Map).ToList();
                },
                cancellationToken);
        }

        public async Task<IReadOnlyList<ViewpointGroup>> GetByCatalogAsync(int catalogId, CancellationToken cancellationToken = default)
        {
            return await Run(
                () =>
                {
                    // Same shape as GetByGroupAsync, but the parent is looked up as a catalog, so
                    // a missing catalog id throws the catalog not-found exception.
                    var catalog = Session.Objects.Get<IViewpointCatalog>(CreateIdentifier(catalogId, IdentifiableObjectType.ViewpointCatalog)) ??
                        throw DataNotFoundException.ViewpointCatalog();

                    var viewpointGroups = catalog.ViewpointGroups;
                    if (viewpointGroups == null || viewpointGroups?.Count == 0)
                        return new List<ViewpointGroup>();

                    return viewpointGroups.Select(Map).ToList();
                },
                cancellationToken);
        }

        public async Task<ViewpointGroup?> CreateAsync(IdentifiableObject parentId, string name, CancellationToken cancellationToken = default)
        {
            return await Run(
                () =>
                {
                    // The parent's own TypeId decides what is fetched. The switch below then
                    // accepts only a catalog or a group as the parent.
                    var apiObject = Session.Objects.Get<IApiObject>(CreateIdentifier(parentId.ObjectId, parentId.TypeId)) ??
                        throw new DataNotFoundException();

                    IViewpointGroup apiVpGroup;

					switch (apiObject)
					{
						case IViewpointCatalog apiavpc:
							{
								// Creation runs inside Transaction on Session, and the new group
								// is mapped only after the transaction returns.
								apiVpGroup = Transaction(Session, () => apiavpc.CreateViewpointGroup(name));
								break;
							}

						case IViewpointGroup apiavp:
							{
								apiVpGroup = Transaction(Session, () => apiavp.CreateViewpointGroup(name));
								break;
							}

						// Any other resolved object type, for example a viewpoint id passed as the
						// parent, fails with InvalidType.
						default: throw DataNotFoundException.InvalidType();
					}

					return Map(apiVpGroup);
                },
                cancellationToken);
        }

		public async Task DeleteAsync(int viewpointGroupId, CancellationToken cancellationToken = default)
		{
			await Run(() =>
			{
				var viewpointGroupToDelete = Session.Objects.Get<IViewpointGroup>(CreateIdentifier(viewpointGroupId, IdentifiableObjectType.ViewpointGroup))
					?? throw DataNotFoundException.ViewpointGroup();

				// The delete call on the API object runs inside a Transaction on Session.
				Transaction(Session, () => viewpointGroupToDelete.Delete());
			}, cancellationToken);
		}

        /// <summary>
        /// Walks the subtree depth-first. For each descendant group it adds that group's viewpoints
        /// to AllObjectsCount, and at every level it adds the number of direct subgroups to
        /// SubGroupsCount. Example: the root has subgroups A (2 viewpoints) and B (1), and A has
        /// child C (4). AllObjectsCount gains 2+4+1 = 7, and SubGroupsCount gains 2 from the root
        /// plus 1 from A, giving 3.
        /// </summary>
        private static void FillSubGroupsInfo(IViewpointGroup viewpointGroup, GroupStatistics groupStatistics)
        {
            foreach (IViewpointGroup vpGroup in viewpointGroup.ViewpointGroups)
            {
                groupStatistics.AllObjectsCount += vpGroup.Viewpoints.Count;

                FillSubGroupsInfo(vpGroup, groupStatistics);
            }

            groupStatistics.SubGroupsCount += viewpointGroup.ViewpointGroups.Count;
        }

        public async Task<GroupStatistics?> GetStatisticsAsync(int viewpointGroupId, CancellationToken cancellationToken = default)
        {
            return await Run(
                () =>
                {
                    var viewpointGroup = Session.Objects.Get<IViewpointGroup>(CreateIdentifier(viewpointGroupId, IdentifiableObjectType.ViewpointGroup))
                        ?? throw DataNotFoundException.ViewpointGroup();

                    // GroupsCount and ObjectsCount describe direct children only. AllObjectsCount
                    // is seeded with the root's own viewpoints because the recursion adds only
                    // descendants' viewpoints.
                    var groupStatistics = new GroupStatistics
                    {
                        GroupsCount = viewpointGroup.ViewpointGroups.Count,
                        ObjectsCount = viewpointGroup.Viewpoints.Count,
                        AllObjectsCount = viewpointGroup.Viewpoints.Count
                    };

                    FillSubGroupsInfo(viewpointGroup, groupStatistics);

                    return groupStatistics;
                }, cancellationToken);
        }

        public async Task<ViewpointGroup?> EditAsync(ViewpointGroup viewpointGroup, CancellationToken cancellationToken = default)
        {
            return await Run(
                () =>
                {
                    var apiViewpointGroup = Session.Objects.Get<IViewpointGroup>(CreateIdentifier(viewpointGroup.ObjectId, IdentifiableObjectType.ViewpointGroup)) ??
                        throw DataNotFoundException.ViewpointGroup();

                    // All property changes happen inside a single Transaction on Session.
                    Transaction(Session, () =>
                    {
                        // A null Description or Name means "leave unchanged". IconCode has no such
                        // check and is always written, which is why the interface UpdateAsync
                        // supplies the current icon when none is given.
                        if (viewpointGroup.Description != null) apiViewpointGroup.Description.Value = viewpointGroup.Description;
                        // Name is set through reflection on the object's runtime type. That type
                        // must expose a public Name property, otherwise the null-forgiving
                        // GetProperty result makes SetValue fail.
                        if (viewpointGroup.Name != null) apiViewpointGroup.GetType().GetProperty("Name")!.SetValue(apiViewpointGroup, viewpointGroup.Name);
                        apiViewpointGroup.IconCode = viewpointGroup.IconCode;
                    });

                    // Map fills Path, Count, HasObjects and IconCode, matching the read paths.
                    return Map(apiViewpointGroup);
                },
                cancellationToken);
        }
    
        #region IViewpointGroupDataService

        /// <summary>
        /// Converts the repository model into the web-facing ViewpointGroupModel through the base
        /// Map.
        /// </summary>
        private IWebViewpointGroup ToModel(ViewpointGroup group) => Map<ViewpointGroup, ViewpointGroupModel>(group);

        async Task<IWebViewpointGroup> ILocateableDataService<IWebViewpointGroup>.GetByLocationAsync(string location,
            CancellationToken cancellationToken)
            => ToModel(await GetByLocationAsync(location, cancellationToken));

        /// <summary>
        /// Resolves any locateable API object by the identifier's id and numeric type, not only
        /// viewpoint groups. If nothing is found it throws the ApiObject not-found exception before
        /// GetDefaultLocation is called.
        /// </summary>
        Task<string> ILocateableDataService<IWebViewpointGroup>.GetDefaultLocationAsync(IWebIdentifiable identifier,
            CancellationToken cancellationToken)
            => Run(() => (Session.Objects.Get<ILocateableApiObject>(
                    CreateIdentifier(identifier.ObjectId, (int)identifier.TypeId))
                ?? throw DataNotFoundException.ApiObject()).GetDefaultLocation(), cancellationToken);

        /// <summary>
        /// The request's numeric TypeId is cast straight to IdentifiableObjectType before the
        /// identifier is built.
        /// </summary>
        async Task<IWebViewpointGroup> IBaseDataService<IWebViewpointGroup>.GetByIdAsync(IGetByIdRequest request,
            CancellationToken cancellationToken)
            => ToModel(await GetByIdAsync(IdentifiableObject.Create(request.ObjectId,
                (IdentifiableObjectType)request.TypeId), cancellationToken));

        async Task<IWebViewpointGroup> IViewpointGroupDataService.GetByUidAsync(string uid,
            CancellationToken cancellationToken)
            => ToModel(await GetByUidAsync(uid, cancellationToken));

        /// <summary>
        /// Each repository group in the list is converted with ToModel. An empty list stays empty.
        /// </summary>
        async Task<List<IWebViewpointGroup>> IViewpointGroupDataService.GetByGroupAsync(IIdentifierRequest request,
            CancellationToken cancellationToken)
            => (await GetByGroupAsync(request.ObjectId, cancellationToken)).Select(ToModel).ToList();

        /// <summary>
        /// Same conversion as GetByGroupAsync, applied to a catalog's top-level groups.
        /// </summary>
        async Task<List<IWebViewpointGroup>> IViewpointGroupDataService.GetByCatalogAsync(IIdentifierRequest request,
            CancellationToken cancellationToken)
            => (await GetByCatalogAsync(request.ObjectId, cancellationToken)).Select(ToModel).ToList();

        /// <summary>
        /// The repository statistics object is mapped to the web statistics model in the same way
        /// ToModel maps groups.
        /// </summary>
        async Task<IGroupStatistics> IViewpointGroupDataService.GetStatisticsAsync(IIdentifierRequest request,
            CancellationToken cancellationToken)
            => Map<GroupStatistics, Web.Api.Data.Models.Statistics.GroupStatistics>(
                await GetStatisticsAsync(request.ObjectId, cancellationToken));

        /// <summary>
        /// Casts the web identifier's numeric type to IdentifiableObjectType so CreateAsync can
        /// resolve the parent.
        /// </summary>
        private static IdentifiableObject ToIdentifier(IWebIdentifiable identifier)
            => IdentifiableObject.Create(identifier.ObjectId, (IdentifiableObjectType)identifier.TypeId);

        /// <summary>
        /// ParentGroup may identify either a catalog or a group, because CreateAsync switches on
        /// the resolved object type.
        /// </summary>
        async Task<IWebViewpointGroup> IViewpointGroupDataService.CreateAsync(ICreateViewpointGroupRequest request,
            CancellationToken cancellationToken)
            => ToModel((await CreateAsync(ToIdentifier(request.ParentGroup), request.Name, cancellationToken))!);

        /// <summary>
        /// Name and description not sent stay as they are; EditAsync always writes the icon, so the group's
        /// own icon is sent when the request gives none.
        /// </summary>
        async Task<IWebViewpointGroup> IViewpointGroupDataService.UpdateAsync(IUpdateViewpointGroupRequest request,
            CancellationToken cancellationToken)
            => ToModel((await EditAsync(new ViewpointGroup
            {
                ObjectId = request.ObjectId,
                TypeId = IdentifiableObjectType.ViewpointGroup,
                Name = request.Name.GetValueOrDefault(null)!,
                Description = request.Description.GetValueOrDefault(null)!,
                IconCode = request.IconCode.HasValue
                    ? request.IconCode.Value
                    : await Run(() => Session.Objects.Get<IViewpointGroup>(CreateIdentifier(request.ObjectId,
                        IdentifiableObjectType.ViewpointGroup))?.IconCode ?? 0, cancellationToken)
            }, cancellationToken))!);

        /// <summary>
        /// Only the request's ObjectId is used; the type is fixed to ViewpointGroup inside
        /// DeleteAsync.
        /// </summary>
        Task IViewpointGroupDataService.DeleteAsync(IDeleteRequest request, CancellationToken cancellationToken)
            => DeleteAsync(request.ObjectId, cancellationToken);

        #endregion
}
}
