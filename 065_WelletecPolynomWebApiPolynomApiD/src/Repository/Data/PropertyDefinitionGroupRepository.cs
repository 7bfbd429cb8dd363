/*
 * Reads, creates, renames and deletes property definition groups in a Polynom API session. Public
 * methods pass session work to the base class's Run helper, or to Task.Run for deletions. They map
 * groups to PropertyDefinitionGroup with Map and, in most paths, fill IconCode through
 * Mapper.MapIconCode. The IPropertyDefinitionGroupDataService members convert those results to web
 * models with PropertyModels.ToGroup. Changes go through Transaction: CreateAsync and
 * UpdateGroupAsync look the object up before the transaction, while deletions look groups up
 * inside it. A group can belong to the root catalog or to another group, and missing objects throw
 * DataNotFoundException.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Extensions.Logging;

using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.PropertyDefinitionGroup;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Mapping.Profile;
using IWebPropertyDefinitionGroup = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition.IPropertyDefinitionGroup;
using IWebIdentifiable = Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base.IIdentifiableObject;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Welletec.Polynom.Web.Exceptions;
using Welletec.Polynom.Web.Localization.Resources;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data
{
    /// <summary>
    /// Репозиторий Polynom API для групп определений свойств.
    /// </summary>
    public class PropertyDefinitionGroupRepository : Repository<NamedObject>, IPropertyDefinitionGroupDataService
    {
        /// <summary>
        /// Логгер.
        /// </summary>
        public ILogger<PropertyDefinitionGroupRepository> Logger { get; }

        /// <summary>
        /// Создает новый экземпляр класса <see cref="PropertyDefinitionGroupRepository"/>
        /// </summary>
        /// <param name="mapper"> Маппер данных Polynom API </param>
        /// <param name="session"> Сессия Polynom API. </param>
        public PropertyDefinitionGroupRepository(ILogger<PropertyDefinitionGroupRepository> logger, IPolynomApiMapper mapper, ISession session)
            : base(mapper, session)
        {
            Logger = logger;
        }

        //
        // IPropertyDefinitionGroupRepository Members
        //

        /// <inheritdoc cref="IPropertyDefinitionGroupRepository.GetByUidAsync"/>
        public async Task<PropertyDefinitionGroup> GetByUidAsync(string uid, CancellationToken cancellationToken = default)
        {
            PropertyDefinitionGroup result = null;

            result = await Run(() =>
            {
                // Guid.Parse throws FormatException for a malformed uid and ArgumentNullException
                // for null, before any lookup.
                Guid uidGuid = Guid.Parse(uid);
                // The object is fetched by Guid as IAbleToHaveId and cast with as, so an object of
                // another type gives null and raises the same DataNotFoundException as a missing
                // one.
                IPropDefGroup propertyDefinitionCatalog = Session.Objects.Get<IAbleToHaveId>(uidGuid) as IPropDefGroup;

                if (propertyDefinitionCatalog == null)
                {
                    throw new DataNotFoundException();
                }

                // Unlike the other read paths, this one does not fill IconCode.
                return Map<IPropDefGroup, PropertyDefinitionGroup>(propertyDefinitionCatalog);
            }, cancellationToken);

            return result;
        }

        /// <summary>
        /// Returns the groups listed in the root catalog's PropDefGroups as a filled list, mapped
        /// inside Run; an empty catalog gives an empty list.
        /// </summary>
        public async Task<List<PropertyDefinitionGroup>> GetAllInCatalogAsync(CancellationToken cancellationToken = default)
        {
            List<PropertyDefinitionGroup> result = null;
            result = await Run(() =>
            {
                var catalog = Session.Objects.PropDefCatalog;

                List<PropertyDefinitionGroup> propertyDefinitionGroups= new List<PropertyDefinitionGroup>();
                
                foreach (var propDefGroup in catalog.PropDefGroups)
                {
                    var group = Map<IPropDefGroup, PropertyDefinitionGroup>(propDefGroup);
                    group.IconCode = Mapper.MapIconCode(propDefGroup);
                    propertyDefinitionGroups.Add(group);
                }
                return propertyDefinitionGroups;
            }, cancellationToken);

            return result;
        }

        /// <summary>
        /// Returns the groups listed in the given group's PropDefGroups. An unknown id throws
        /// DataNotFoundException.PropertyDefinitionGroup(), while a group with no children gives an
        /// empty list.
        /// </summary>
        public async Task<List<PropertyDefinitionGroup>> GetByGroupAsync(int propertyDefinitionGroupId, CancellationToken cancellationToken)
        {
            List<PropertyDefinitionGroup> result = null;
            result = await Run(() =>
            {
                IPropDefGroup group = Session.Objects.Get<IPropDefGroup>(CreateIdentifier(propertyDefinitionGroupId, IdentifiableObjectType.PropDefGroup)) ?? throw DataNotFoundException.PropertyDefinitionGroup();
                List<PropertyDefinitionGroup> propertyDefinitionGroups = new List<PropertyDefinitionGroup>();

                foreach (var propDefGroup in group.PropDefGroups)
                {
                    var propertyDefinitionGroup = Map<IPropDefGroup, PropertyDefinitionGroup>(propDefGroup);
                    propertyDefinitionGroup.IconCode = Mapper.MapIconCode(propDefGroup);
                    propertyDefinitionGroups.Add(propertyDefinitionGroup);
                }
                return propertyDefinitionGroups;
            }, cancellationToken);

            return result;
        }


        public async Task<PropertyDefinitionGroup> CreateAsync(IdentifiableObject parentObject,
                                                               string groupName,
                                                               CancellationToken cancellationToken = default)
        {
            PropertyDefinitionGroup result = await Run(() =>
            {
                // A null or empty name falls back to DefaultGroupName.
                if (string.IsNullOrEmpty(groupName))
                {
                    groupName = DefaultGroupName;
                }

                // The parent lookup runs outside the transaction, so a missing parent throws
                // before anything is created.
                IPropDefGroupOwner manager = Session.Objects.Get<IPropDefGroupOwner>(CreateIdentifier(parentObject));

                if (manager == null)
                {
                    throw DataNotFoundException.PropDefGroupOwner();
                }

                IPropDefGroup newPropDefgroup;
                // Both the catalog and a group can own groups, and the call is made through each
                // concrete interface. Any other owner type throws InvalidObjectTypeException
                // without creating anything.
                if (manager is IPropDefCatalog)
                {
                    newPropDefgroup = Transaction(Session, () => ((IPropDefCatalog)manager).CreatePropDefGroup(groupName));
                }
                else if (manager is IPropDefGroup)
                {
                    newPropDefgroup = Transaction(Session, () => ((IPropDefGroup)manager).CreatePropDefGroup(groupName));
                }
                else
                {
                    throw new InvalidObjectTypeException(ErrorStrings.IncorrectPropDefGroupOwner);
                }

                // Mapping and the icon code are read after Transaction has returned the new group.
                PropertyDefinitionGroup mappedPropDefGroup = Map<IPropDefGroup, PropertyDefinitionGroup>(newPropDefgroup);
                mappedPropDefGroup.IconCode = Mapper.MapIconCode(newPropDefgroup);

                return mappedPropDefGroup;

            }, cancellationToken);

            return result;
        }

        /// <summary>
        /// Both name and description are assigned unconditionally, so callers must pass the current
        /// values of fields they want kept; the web overload below does this.
        /// </summary>
        public async Task<PropertyDefinitionGroup> UpdateGroupAsync(int objectId, int typeId, string groupName, string description, CancellationToken cancellationToken)
        {
            PropertyDefinitionGroup result = await Run(() =>
            {
                // typeId is passed through as given, so the caller's type decides which object is
                // looked up.
                var identificator = CreateIdentifier(objectId, typeId);
                var propertyDefinitionGroup = Session.Objects.Get<IPropDefGroup>(identificator) ?? throw DataNotFoundException.PropertyDefinitionGroup();

                // Only the two assignments are inside the transaction; the lookup and the mapping
                // are outside it.
                Transaction(Session, () =>
                {
                    propertyDefinitionGroup.Name = groupName;
                    propertyDefinitionGroup.Description.Value = description;
                });
                var mappedPropertyDefinitionGroup = Map<IPropDefGroup, PropertyDefinitionGroup>(propertyDefinitionGroup);
                mappedPropertyDefinitionGroup.IconCode = Mapper.MapIconCode(propertyDefinitionGroup);

                return mappedPropertyDefinitionGroup;
            }, cancellationToken);
            return result;
        }

        /// <summary>
        /// Has no transaction of its own; both delete methods call it inside one. An unknown id
        /// throws DataNotFoundException.PropertyDefinitionGroup().
        /// </summary>
        private void DeletePropertyDefinitionGroup(int groupId)
        {
            var identificator = CreateIdentifier(groupId, IdentifiableObjectType.PropDefGroup);
            var propertyDefinitionGroup = Session.Objects.Get<IPropDefGroup>(identificator) ?? throw DataNotFoundException.PropertyDefinitionGroup();
            propertyDefinitionGroup.Delete();
        }

        /// <summary>
        /// Uses Task.Run directly instead of Run. Task.Run checks the token only before the work
        /// starts, not during the deletion.
        /// </summary>
        public async Task DeleteGroupAsync(int groupId, CancellationToken cancellationToken)
           => await Task.Run(() =>Transaction(Session, () =>
                    {
                        DeletePropertyDefinitionGroup(groupId);
                    }),cancellationToken);
        

        /// <summary>
        /// All deletions share one Transaction call, and a missing id throws partway through the
        /// loop. For ids 5, 9 and 12 with 9 missing, 5 is deleted inside the transaction, the
        /// exception comes at 9, and 12 is never reached.
        /// </summary>
        public async Task DeleteManyGroupsAsync(List<int> groupIds, CancellationToken cancellationToken)
            => await Task.Run(() => Transaction(Session, () =>
                    {
                        foreach (var item in groupIds)
                        {
                            DeletePropertyDefinitionGroup(item);
                        }
                    }),cancellationToken);    

        /// <summary>
        /// Название группы по умолчанию.
        /// </summary>
        private static readonly string DefaultGroupName = "Новая группа";

        #region IPropertyDefinitionGroupDataService

        /// <summary>
        /// Converts each group with PropertyModels.ToGroup into a new list, casting each result to
        /// the web interface.
        /// </summary>
        private static List<IWebPropertyDefinitionGroup> ToModels(List<PropertyDefinitionGroup> groups)
            => groups.Select(g => (IWebPropertyDefinitionGroup)PropertyModels.ToGroup(g)).ToList();

        /// <inheritdoc />
        public async Task<IWebPropertyDefinitionGroup> GetByIdAsync(IGetByIdRequest request, CancellationToken cancellationToken = default)
            => PropertyModels.ToGroup(await Run(() =>
            {
                // Does its own lookup by ObjectId and TypeId cast to int, and unlike GetByUidAsync
                // it fills IconCode.
                var group = Session.Objects.Get<IPropDefGroup>(CreateIdentifier(request.ObjectId, (int)request.TypeId)) ?? throw DataNotFoundException.PropertyDefinitionGroup();
                var mappedGroup = Map<IPropDefGroup, PropertyDefinitionGroup>(group);
                mappedGroup.IconCode = Mapper.MapIconCode(group);
                return mappedGroup;
            }, cancellationToken));

        /// <summary>
        /// Passes the GetByUidAsync result, which has no IconCode, to ToGroup.
        /// </summary>
        async Task<IWebPropertyDefinitionGroup> IPropertyDefinitionGroupDataService.GetByUidAsync(string uid, CancellationToken cancellationToken)
            => PropertyModels.ToGroup(await GetByUidAsync(uid, cancellationToken));

        async Task<List<IWebPropertyDefinitionGroup>> IPropertyDefinitionGroupDataService.GetAllInCatalogAsync(CancellationToken cancellationToken)
            => ToModels(await GetAllInCatalogAsync(cancellationToken));

        async Task<List<IWebPropertyDefinitionGroup>> IPropertyDefinitionGroupDataService.GetByGroupAsync(int propertyDefinitionGroupId, CancellationToken cancellationToken)
            => ToModels(await GetByGroupAsync(propertyDefinitionGroupId, cancellationToken));

        /// <summary>
        /// The parent's web TypeId is cast to the internal IdentifiableObjectType to build the
        /// IdentifiableObject that CreateAsync resolves.
        /// </summary>
        async Task<IWebPropertyDefinitionGroup> IPropertyDefinitionGroupDataService.CreateAsync(IWebIdentifiable parentObject, string groupName, CancellationToken cancellationToken)
            => PropertyModels.ToGroup(await CreateAsync(IdentifiableObject.Create(parentObject.ObjectId, (IdentifiableObjectType)parentObject.TypeId), groupName, cancellationToken));

        /// <inheritdoc />
        public async Task<IWebPropertyDefinitionGroup> UpdateGroupAsync(IUpdatePropertyDefinitionGroupRequest request, CancellationToken cancellationToken)
        {
            // A field the request leaves out keeps its stored value.
            var group = Session.Objects.Get<IPropDefGroup>(CreateIdentifier(request.ObjectId, (int)request.TypeId)) ?? throw DataNotFoundException.PropertyDefinitionGroup();
            // The group is read here directly from the session, outside Run, to supply stored
            // values, and UpdateGroupAsync then loads it again. An absent Description is replaced
            // by group.Description.ToPlainText(), so it is written back as that plain text. A
            // present null or empty Name or Description is written as given.
            return PropertyModels.ToGroup(await UpdateGroupAsync(request.ObjectId, (int)request.TypeId,
                request.Name.HasValue ? request.Name.Value : group.Name,
                request.Description.HasValue ? request.Description.Value : group.Description.ToPlainText(),
                cancellationToken));
        }

        #endregion
    }
}
