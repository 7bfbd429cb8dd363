/*
 * Serves property definitions from the API session to the web layer: it reads them by uid, code,
 * group, absolute code or name, creates, updates, retypes and deletes them, edits enum and set
 * items, manages table columns, moves definitions between groups and reports where a definition is
 * used. The public methods work on the session's objects and return the older PropertyDefinition
 * model through Map. The IPropertyDefinitionDataService members in the region at the end convert
 * web identifiers and enums by their integer values and call those methods. They then read the
 * object again through ToModel to build the richer web model with items, columns and owner group.
 * Most work is wrapped in Run from the Repository base, and every change to the session is made
 * inside a Transaction call.
 */
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Definition;
using Welletec.Polynom.Web.Api.Data.PropertyContainer;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Common;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Welletec.Polynom.Web.Exceptions;
using Welletec.Polynom.Web.Localization.Resources;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using IPropertyDefinitionRepository = Welletec.Polynom.Web.Api.Data.Interfaces.Repository.IPropertyDefinitionRepository;
using System.Linq;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.PropertyDefinition;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Mapping.Profile;
using IWebPropertyDefinition = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition.IPropertyDefinition;
using IWebPropertyDefinitionWithItems = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search.IPropertyDefinitionWithItems;
using IWebPropertyDefinitionUsage = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition.IPropertyDefinitionUsage;
using IWebIdentifiable = Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base.IIdentifiableObject;
using WebIdentifiableObjectType = Welletec.Polynom.Web.Api.Data.Interfaces.Enums.IdentifiableObjectType;
using WebPropertyType = Welletec.Polynom.Web.Api.Data.Interfaces.Enums.PropertyType;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data
{
    /// <see cref="IPropertyDefinitionRepository"/>
    public class PropertyDefinitionRepository : Repository<NamedObject>, IPropertyDefinitionDataService
    {
        /// <summary>
        /// File storage service; in this class it is only handed to AblePropertyHelper when
        /// UpdateColumnAsync turns the given values into value data for a table column.
        /// </summary>
        private readonly IFileManagerService _fileManagerService;

        public ILogger<PropertyDefinitionRepository> Logger { get; }

        /// <summary>
        /// Конструктор.
        /// </summary>
        public PropertyDefinitionRepository(
            ILogger<PropertyDefinitionRepository> logger,
            IPolynomApiMapper mapper,
            ISession session,
            IFileManagerService fileManagerService) : base(mapper, session)
        {
            Logger = logger;
            _fileManagerService = fileManagerService;
        }

        /// <see cref="IPropertyDefinitionRepository.GetByUidAsync"/>
        public async Task<PropertyDefinition> GetByUidAsync(string uid, CancellationToken cancellationToken = default) =>
            await Run(() =>
            {
                // Guid.Parse throws FormatException for text that is not a GUID and
                // ArgumentNullException for null, so a malformed uid fails before the session is
                // queried.
                var guid = Guid.Parse(uid);
                // The object is fetched as any identifiable object. If the GUID belongs to
                // something that is not a property definition, the as-cast yields null and the
                // same not-found error is thrown as for an unknown GUID.
                var propertyDefinition = Session.Objects.Get<IAbleToHaveId>(guid) as IPropertyDefinition
                                         ?? throw new DataNotFoundException();
                return Map<IPropertyDefinition, PropertyDefinition>(propertyDefinition);
            }, cancellationToken);

        /// <see cref="IPropertyDefinitionRepository.GetByCodeAsync"/>
        public async Task<PropertyDefinition> GetByCodeAsync(string code, CancellationToken cancellationToken = default) =>
            await Run(() =>
            {
                // A code with no matching definition gives null from GetByCode, which becomes a
                // DataNotFoundException.
                var propertyDefinition = Session.Objects.GetByCode<IPropertyDefinition>(code)
                                         ?? throw new DataNotFoundException();
                return Map<IPropertyDefinition, PropertyDefinition>(propertyDefinition);
            }, cancellationToken);

        /// <see cref="IPropertyDefinitionRepository.GetByGroupAsync"/>
        public async Task<List<PropertyDefinition>> GetByGroupAsync(int propertyDefinitionGroupId, CancellationToken cancellationToken) =>
            await Run(() =>
            {
                // The plain group id is paired with the PropDefGroup type to build the session
                // identifier; an unknown id throws the group-specific not-found error rather than
                // the definition one.
                var propertyDefinitionGroup = Session.Objects.Get<IPropDefGroup>(CreateIdentifier(propertyDefinitionGroupId, IdentifiableObjectType.PropDefGroup))
                                              ?? throw DataNotFoundException.PropertyDefinitionGroup();

                var propertyDefinitions = new List<PropertyDefinition>();
                // The result keeps the order of the group's own collection; a group with no
                // definitions returns an empty list, not an error.
                foreach (var propertyDefinition in propertyDefinitionGroup.PropertyDefinitions)
                {
                    var repPropertyDefinItem = Map<IPropertyDefinition, PropertyDefinition>(propertyDefinition);
                    propertyDefinitions.Add(repPropertyDefinItem);
                }

                return propertyDefinitions;
            }, cancellationToken);


        /// <see cref="IPropertyDefinitionRepository.CreateAsync"/>
        public async Task<PropertyDefinition> CreateAsync(
            int groupId,
            IdentifiableObjectType typeId,
            string name,
            string? description,
            string code,
            int? measureEntityId,
            CancellationToken cancellationToken) =>
             await Run(() =>
             {
                 // The group is resolved before the type is examined, so an unknown group fails
                 // first and nothing is created even if the type is also invalid.
                 var propertyDefinitionGroup = Session.Objects.Get<IPropDefGroup>(CreateIdentifier(groupId, IdentifiableObjectType.PropDefGroup))
                                               ?? throw DataNotFoundException.PropertyDefinitionGroup();
                 IPropertyDefinition propertyDefinition;

                 // Each supported kind maps to its own factory on the group inside a Transaction
                 // call; every case except the double kind passes just name, code and description,
                 // and measureEntityId is ignored for them.
                 switch (typeId)
                 {
                     case IdentifiableObjectType.StringPropertyDefinition:
                         propertyDefinition = Transaction(Session, () => propertyDefinitionGroup.CreateStringPropertyDefinition(name, code, description));
                         break;
                     case IdentifiableObjectType.IntegerPropertyDefinition:
                         propertyDefinition = Transaction(Session, () => propertyDefinitionGroup.CreateIntegerPropertyDefinition(name, code, description));
                         break;
                     case IdentifiableObjectType.RtfPropertyDefinition:
                         propertyDefinition = Transaction(Session, () => propertyDefinitionGroup.CreateRtfPropertyDefinition(name, code, description));
                         break;
                     case IdentifiableObjectType.BooleanPropertyDefinition:
                         propertyDefinition = Transaction(Session, () => propertyDefinitionGroup.CreateBooleanPropertyDefinition(name, code, description));
                         break;
                     case IdentifiableObjectType.DateTimePropertyDefinition:
                         propertyDefinition = Transaction(Session, () => propertyDefinitionGroup.CreateDateTimePropertyDefinition(name, code, description));
                         break;
                     case IdentifiableObjectType.ImagePropertyDefinition:
                         propertyDefinition = Transaction(Session, () => propertyDefinitionGroup.CreateImagePropertyDefinition(name, code, description));
                        break;
                    case IdentifiableObjectType.BinaryPropertyDefinition:
                        propertyDefinition = Transaction(Session, () => propertyDefinitionGroup.CreateBinaryPropertyDefinition(name, code, description));
                        break;
                    case IdentifiableObjectType.ColorPropertyDefinition:
                         propertyDefinition = Transaction(Session, () => propertyDefinitionGroup.CreateColorPropertyDefinition(name, code, description));
                         break;
                     case IdentifiableObjectType.GuidPropertyDefinition:
                         propertyDefinition = Transaction(Session, () => propertyDefinitionGroup.CreateGuidPropertyDefinition(name, code, description));
                         break;
                     case IdentifiableObjectType.OpticPropertyDefinition:
                         propertyDefinition = Transaction(Session, () => propertyDefinitionGroup.CreateOpticPropertyDefinition(name, code, description));
                         break;
                     case IdentifiableObjectType.EnumPropertyDefinition:
                         propertyDefinition = Transaction(Session, () => propertyDefinitionGroup.CreateEnumPropertyDefinition(name, code, description));
                         break;
                     case IdentifiableObjectType.SetPropertyDefinition:
                         propertyDefinition = Transaction(Session, () => propertyDefinitionGroup.CreateSetPropertyDefinition(name, code, description));
                         break;
                     case IdentifiableObjectType.EnumStringPropertyDefinition:
                         propertyDefinition = Transaction(Session, () => propertyDefinitionGroup.CreateEnumStringPropertyDefinition(name, code, description));
                         break;
                     case IdentifiableObjectType.EnumIntPropertyDefinition:
                         propertyDefinition = Transaction(Session, () => propertyDefinitionGroup.CreateEnumIntPropertyDefinition(name, code, description));
                         break;
                     case IdentifiableObjectType.EnumDoublePropertyDefinition:
                         propertyDefinition = Transaction(Session, () => propertyDefinitionGroup.CreateEnumDoublePropertyDefinition(name, code, description));
                         break;
                     case IdentifiableObjectType.EnumBoolPropertyDefinition:
                         propertyDefinition = Transaction(Session, () => propertyDefinitionGroup.CreateEnumBoolPropertyDefinition(name, code, description));
                         break;
                     case IdentifiableObjectType.DoublePropertyDefinition:
                         // Only the double kind needs a measure entity. A null measureEntityId is
                         // looked up as 0, and if the session returns no entity the not-found
                         // error is thrown before Transaction, so no definition is created.
                         var measureEntity = Session.Objects.Get<IMeasureEntity>(CreateIdentifier(measureEntityId ?? 0, IdentifiableObjectType.MeasureEntity))
                                             ?? throw DataNotFoundException.MeasureEntity();
                         propertyDefinition = Transaction(Session, () => propertyDefinitionGroup.CreateDoublePropertyDefinition(name, code, measureEntity, description));
                         break;
                     case IdentifiableObjectType.TablePropertyDefinition:
                         propertyDefinition = Transaction(Session, () => propertyDefinitionGroup.CreateTablePropertyDefinition(name, code, description));
                         break;
                     default:
                         // Any other object type, for example PropDefGroup or MeasureEntity, lands
                         // here and produces a BadRequestException instead of a definition.
                         throw BadRequestException.IncorrectPropertyDefinitionType();
                 }

                 // The newly created API object is mapped to the older PropertyDefinition model
                 // after its Transaction call has returned.
                 return Map<IPropertyDefinition, PropertyDefinition>(propertyDefinition);
             }, cancellationToken);

        /// <see cref="IPropertyDefinitionRepository.UpdateAsync"/>
        public async Task<PropertyDefinition> UpdateAsync(
            int objectId,
            IdentifiableObjectType typeId,
            PropertyDataType? type,
            string? name,
            string? description,
            string? code,
            int? measureEntityId,
            CancellationToken cancellationToken) =>
            await Run(() =>
            {
                // The definition is looked up by the caller's objectId and typeId pair; an id
                // paired with the wrong type yields the definition not-found error.
                var propertyDefinition = Session.Objects.Get<IPropertyDefinition>(CreateIdentifier(objectId, typeId))
                                         ?? throw DataNotFoundException.PropertyDefinition();

                // All edits below happen inside a single Transaction call, in the order
                // description, name, code, type, measure entity.
                Transaction(Session, () =>
                {
                    // A null and an empty string are treated alike and leave the value unchanged,
                    // so none of description, name or code can be cleared to an empty string
                    // through this method.
                    if (!string.IsNullOrEmpty(description))
                    {
                        ((IAbleToHaveRtfDescription)propertyDefinition).Description.Value = description;
                    }

                    if (!string.IsNullOrEmpty(name))
                    {
                        propertyDefinition.Name = name;
                    }

                    if (!string.IsNullOrEmpty(code))
                    {
                        propertyDefinition.Code = code;
                    }

                    // PropertyDataType and the definition's Type are compared through their
                    // integer values, and the value is then cast to PropertyType. This relies
                    // on the same numbers standing for the same types in all three enumerations.
                    // If the requested type equals the current one, no retype is attempted.
                    if (type.HasValue && (int)type.Value != (int)propertyDefinition.Type)
                    {
                        // CanChangeType is asked before ChangeType is called; if it refuses, a
                        // BadRequestException with the type-change message is thrown from inside
                        // the Transaction call.
                        if (propertyDefinition.CanChangeType((PropertyType)type.Value))
                        {
                            // ChangeType returns an object that replaces the local reference, so
                            // the measure-entity step and the final Map use the retyped
                            // definition; retyping to double and passing measureEntityId in the
                            // same call therefore sets the entity on the new double definition.
                            propertyDefinition = propertyDefinition.ChangeType((PropertyType)type.Value);
                        }
                        else
                        {
                            throw new BadRequestException(ErrorStrings.PropertyDefinitionTypeChangeError);
                        }
                    }
                    // A measureEntityId is applied only when the definition, after any retype, is
                    // a double definition; for every other kind it is ignored without an error.
                    if (measureEntityId.HasValue)
                    {
                        if (propertyDefinition is IDoublePropertyDefinition doublePropertyDefinition)
                        {
                            // Here the id is required to resolve: an unknown measure entity throws
                            // inside the Transaction call after the earlier edits were assigned.
                            var measureEntity = Session.Objects.Get<IMeasureEntity>(CreateIdentifier(measureEntityId.Value, IdentifiableObjectType.MeasureEntity))
                                                ?? throw DataNotFoundException.MeasureEntity();
                            doublePropertyDefinition.MeasureEntity = measureEntity;
                        }
                    }
                });
                // Mapping happens after the Transaction call returns, so the returned model
                // reflects every edit made above.
                return Map<IPropertyDefinition, PropertyDefinition>(propertyDefinition);
            }, cancellationToken);

        /// <see cref="IPropertyDefinitionRepository.DeleteAsync"/>
        public async Task DeleteAsync(IdentifiableObject propertyDefinitionId, CancellationToken cancellationToken) =>
            await Run(() =>
            {
                // The web identifier already carries both the object id and the type, so
                // CreateIdentifier is given the whole IdentifiableObject.
                var propertyDefinition = Session.Objects.Get<IPropertyDefinition>(CreateIdentifier(propertyDefinitionId))
                                         ?? throw DataNotFoundException.PropertyDefinition();

                // The cancellation token is passed to Transaction here as well as to Run.
                Transaction(Session, () => propertyDefinition.Delete(), cancellationToken);
            }, cancellationToken);

        /// <see cref="IPropertyDefinitionRepository.AddItemAsync"/>
        public async Task AddItemAsync(
            IdentifiableObject identifier,
            string? stringValue,
            int? integerValue,
            double? doubleValue,
            bool? boolValue,
            string? description,
            CancellationToken cancellationToken) =>
            await Run(() =>
            {
                var propertyDefinition = Session.Objects.Get<IPropertyDefinition>(CreateIdentifier(identifier))
                                         ?? throw DataNotFoundException.PropertyDefinition();

                // The first matching case wins, and the kind decides which argument is used: an
                // int enum given integerValue 5 calls AddItem(5, description) and ignores the
                // other values, while plain enum and set definitions take only stringValue and
                // drop the description.
                switch (propertyDefinition)
                {
                    case IEnumPropertyDefinition enumPropertyDefinition:
                        Transaction(Session, () => enumPropertyDefinition.AddItem(stringValue));
                        break;
                    case ISetPropertyDefinition setPropertyDefinition:
                        Transaction(Session, () => setPropertyDefinition.AddItem(stringValue));
                        break;
                    case IEnumStringPropertyDefinition enumStringPropertyDefinition:
                        Transaction(Session, () => enumStringPropertyDefinition.AddItem(stringValue, description));
                        break;
                    case IEnumIntPropertyDefinition enumIntPropertyDefinition:
                        Transaction(Session, () => enumIntPropertyDefinition.AddItem(integerValue, description));
                        break;
                    case IEnumDoublePropertyDefinition enumDoublePropertyDefinition:
                        Transaction(Session, () => enumDoublePropertyDefinition.AddItem(doubleValue, description));
                        break;
                    case IEnumBoolPropertyDefinition enumBoolPropertyDefinition:
                        Transaction(Session, () => enumBoolPropertyDefinition.AddItem(boolValue, description));
                        break;
                    default:
                        // Definitions that hold no item list, such as string, double or table
                        // definitions, end here with a BadRequestException.
                        throw BadRequestException.IncorrectPropertyDefinitionType();
                }
            }, cancellationToken);

        /// <see cref="IPropertyDefinitionRepository.RemoveItemAsync"/>
        public async Task RemoveItemAsync(
            IdentifiableObject identifier,
            string? stringValue,
            int? integerValue,
            double? doubleValue,
            bool? boolValue,
            CancellationToken cancellationToken) =>
            await Run(() =>
            {
                var propertyDefinition = Session.Objects.Get<IPropertyDefinition>(CreateIdentifier(identifier))
                                         ?? throw DataNotFoundException.PropertyDefinition();

                bool isSuccess;
                // Same kind order as AddItemAsync; each RemoveItem call returns whether the item
                // was removed, and that flag is carried out of the Transaction call.
                switch (propertyDefinition)
                {
                    case IEnumPropertyDefinition enumPropertyDefinition:
                        isSuccess = Transaction(Session, () => enumPropertyDefinition.RemoveItem(stringValue));
                        break;
                    case ISetPropertyDefinition setPropertyDefinition:
                        isSuccess = Transaction(Session, () => setPropertyDefinition.RemoveItem(stringValue));
                        break;
                    case IEnumStringPropertyDefinition enumStringPropertyDefinition:
                        isSuccess = Transaction(Session, () => enumStringPropertyDefinition.RemoveItem(stringValue));
                        break;
                    case IEnumIntPropertyDefinition enumIntPropertyDefinition:
                        isSuccess = Transaction(Session, () => enumIntPropertyDefinition.RemoveItem(integerValue));
                        break;
                    case IEnumDoublePropertyDefinition enumDoublePropertyDefinition:
                        isSuccess = Transaction(Session, () => enumDoublePropertyDefinition.RemoveItem(doubleValue));
                        break;
                    case IEnumBoolPropertyDefinition enumBoolPropertyDefinition:
                        isSuccess = Transaction(Session, () => enumBoolPropertyDefinition.RemoveItem(boolValue));
                        break;
                    default:
                        throw BadRequestException.IncorrectPropertyDefinitionType();
                }

                // A false result, meaning the item was not removed, is turned into a
                // BadRequestException with the enum-item message rather than passing silently.
                if (!isSuccess)
                {
                    throw new BadRequestException(ErrorStrings.EnumItemCannotBeDeleted);
                }
            }, cancellationToken);


        /// <see cref="IPropertyDefinitionRepository.AddColumnAsync"/>
        public async Task AddColumnAsync(IdentifiableObject identifier, IdentifiableObject columnIdentifier, CancellationToken cancellationToken) =>
            await Run(() =>
            {
                // The table is fetched as ITablePropertyDefinition; a null result throws the
                // definition not-found error.
                var tablePropertyDefinition = Session.Objects.Get<ITablePropertyDefinition>(CreateIdentifier(identifier));
                if (tablePropertyDefinition is null)
                {
                    throw DataNotFoundException.PropertyDefinition();
                }

                // The column definition is resolved separately; both lookups throw the same
                // not-found error, so the message does not tell which identifier was missing.
                var columnPropertyDefinition = Session.Objects.Get<IPropertyDefinition>(CreateIdentifier(columnIdentifier));
                if (columnPropertyDefinition is null)
                {
                    throw DataNotFoundException.PropertyDefinition();
                }

                // The column is added by creating a property source on the table for the column
                // definition.
                Transaction(Session, () => tablePropertyDefinition.CreatePropertySource(columnPropertyDefinition));
            }, cancellationToken);

        /// <see cref="IPropertyDefinitionRepository.RemoveColumnAsync"/>
        public async Task RemoveColumnAsync(IdentifiableObject identifier, IdentifiableObject columnIdentifier, CancellationToken cancellationToken) =>
            await Run(() =>
            {
                var tablePropertyDefinition = Session.Objects.Get<ITablePropertyDefinition>(CreateIdentifier(identifier));
                if (tablePropertyDefinition is null)
                {
                    throw DataNotFoundException.PropertyDefinition();
                }

                var columnPropertyDefinition = Session.Objects.Get<IPropertyDefinition>(CreateIdentifier(columnIdentifier));
                if (columnPropertyDefinition is null)
                {
                    throw DataNotFoundException.PropertyDefinition();
                }

                // The column's property source is located through the column definition's Code, so
                // the table matches its column by code, not by object id.
                var propertySource = tablePropertyDefinition.GetPropertySource(columnPropertyDefinition.Code);
                Transaction(Session, () => tablePropertyDefinition.DeletePropertySource(propertySource));
            }, cancellationToken);

        /// <see cref="IPropertyDefinitionRepository.UpdateColumnAsync"/>
        public async Task UpdateColumnAsync(IdentifiableObject identifier,
                                            IdentifiableObject columnIdentifier,
                                            string? nameInTable,
                                            AblePropertyValues? values,
                                            bool? isDefaultIfEmpty,
                                            bool? isMandatory,
                                            bool? isUnique,
                                            bool? isUniqueInTable,
                                            bool? isDynamic,
                                            bool? isIndexable,
                                            bool? isHidden,
                                            bool? isReadOnly,
                                            CancellationToken cancellationToken)
        {
            // The table and column are resolved before the Transaction call; only the edits to the
            // column run inside it.
            var tablePropertyDefinition = Session.Objects.Get<ITablePropertyDefinition>(CreateIdentifier(identifier));
            if (tablePropertyDefinition is null)
            {
                throw DataNotFoundException.PropertyDefinition();
            }

            var columnPropertyDefinition = Session.Objects.Get<IPropertyDefinition>(CreateIdentifier(columnIdentifier));
            if (columnPropertyDefinition is null)
            {
                throw DataNotFoundException.PropertyDefinition();
            }

            // The property source found by the column's code is then used to get the table's
            // column object that holds the per-column settings.
            var propertySource = tablePropertyDefinition.GetPropertySource(columnPropertyDefinition.Code);
            var propertyDefinitionColumn = tablePropertyDefinition.GetTablePropertyDefinitionColumn(propertySource);

            // The Transaction call is given an async lambda and awaited, because turning the given
            // values into value data is itself asynchronous.
            await Transaction(Session, async () =>
            {
                // A non-empty name marks the name as manually set before assigning it as the
                // column's display name; null or empty leaves the current name and flag alone.
                if (!string.IsNullOrEmpty(nameInTable))
                {
                    propertyDefinitionColumn.IsNameManuallySet = true;
                    propertyDefinitionColumn.SetDisplayName(nameInTable);
                }

                if (values is not null)
                {
                    // The helper builds value data from the given values, the column definition
                    // and the column's object id; when it returns null the column's existing value
                    // is kept.
                    IPropertyValueData? valueData = await AblePropertyHelper.GetPropertyValueDataAsync(Session, _fileManagerService, values, columnPropertyDefinition, columnIdentifier.ObjectId);
                    if (valueData is not null)
                    {
                        propertyDefinitionColumn.AssignPropertyValue(valueData);
                    }
                }

                // Each flag changes only when its argument has a value: passing isMandatory true
                // with every other flag null updates IsMandatory alone.
                if (isDefaultIfEmpty.HasValue)
                {
                    propertyDefinitionColumn.IsDefaultIfEmpty = isDefaultIfEmpty.Value;
                }

                if (isMandatory.HasValue)
                {
                    propertyDefinitionColumn.IsMandatory = isMandatory.Value;
                }

                if (isUnique.HasValue)
                {
                    propertyDefinitionColumn.IsUnique = isUnique.Value;
                }

                if (isUniqueInTable.HasValue)
                {
                    propertyDefinitionColumn.IsUniqueInTable = isUniqueInTable.Value;
                }

                if (isDynamic.HasValue)
                {
                    propertyDefinitionColumn.IsDynamic = isDynamic.Value;
                }

                if (isIndexable.HasValue)
                {
                    propertyDefinitionColumn.IsIndexable = isIndexable.Value;
                }

                if (isHidden.HasValue)
                {
                    propertyDefinitionColumn.IsHidden = isHidden.Value;
                }

                if (isReadOnly.HasValue)
                {
                    propertyDefinitionColumn.IsReadOnly = isReadOnly.Value;
                }
            });
        }

        /// <see cref="IPropertyDefinitionRepository.CanMoveToGroupAsync"/>
        public async Task<bool> CanMoveToGroupAsync(IdentifiableObject objectIdentifier, int groupId, CancellationToken cancellationToken) =>
            await Run(() =>
            {
                // Starts false and stays false when the object is neither a property definition
                // nor a definition group.
                bool result = false;
                Transaction(Session, () =>
                {
                    // The target group is resolved before the object, so when both are missing the
                    // group error is reported.
                    var propertyDefinitionGroup = Session.Objects.Get<IPropDefGroup>(CreateIdentifier(groupId, IdentifiableObjectType.PropDefGroup))
                                                  ?? throw DataNotFoundException.PropertyDefinitionGroup();

                    // The object is fetched as IApiObject because it may be either a property
                    // definition or a definition group.
                    var apiObject = Session.Objects.Get<IApiObject>(CreateIdentifier(objectIdentifier))
                                    ?? throw DataNotFoundException.ApiObject();

                    // Property definitions are tested first; the return skips the group test once
                    // an answer is set.
                    if (apiObject is IPropertyDefinition propertyDefinition)
                    {
                        result = propertyDefinition.CanMoveTo(propertyDefinitionGroup);
                        return;
                    }

                    if (apiObject is IPropDefGroup propDefGroup)
                    {
                        result = propDefGroup.CanMoveTo(propertyDefinitionGroup);
                    }
                }, cancellationToken);
                return result;
            }, cancellationToken);

        /// <see cref="IPropertyDefinitionRepository.MoveToGroupAsync"/>
        public async Task MoveToGroupAsync(IdentifiableObject objectIdentifier, int groupId, CancellationToken cancellationToken) =>
            await Run(() =>
            {
                // Resolution follows CanMoveToGroupAsync; MoveTo is called without calling
                // CanMoveTo first, which CanMoveToGroupAsync answers separately.
                Transaction(Session, () =>
                {
                    var propertyDefinitionGroup = Session.Objects.Get<IPropDefGroup>(CreateIdentifier(groupId, IdentifiableObjectType.PropDefGroup))
                                                  ?? throw DataNotFoundException.PropertyDefinitionGroup();

                    var apiObject = Session.Objects.Get<IApiObject>(CreateIdentifier(objectIdentifier))
                                    ?? throw DataNotFoundException.ApiObject();

                    if (apiObject is IPropertyDefinition propertyDefinition)
                    {
                        propertyDefinition.MoveTo(propertyDefinitionGroup);
                        return;
                    }

                    if (apiObject is IPropDefGroup propDefGroup)
                    {
                        // An object that is neither a property definition nor a definition group
                        // is left where it is and no error is raised.
                        propDefGroup.MoveTo(propertyDefinitionGroup);
                    }
                }, cancellationToken);
            }, cancellationToken);

        /// <see cref="IPropertyDefinitionRepository.GetPropertyDefinitionUsageAsync"/>
        public async Task<PropertyDefinitionUsage> GetPropertyDefinitionUsageAsync(int objectId, int typeId, CancellationToken cancellationToken) =>
            await Run(() =>
            {
                // Unlike the other lookups, the type arrives as a plain int and goes straight into
                // CreateIdentifier with the object id.
                IPropertyDefinition propertyDefinition = Session.Objects.Get<IPropertyDefinition>(CreateIdentifier(objectId, typeId))
                                                         ?? throw DataNotFoundException.PropertyDefinition();

                // The contracts are read from the definition itself; a definition used by no
                // contract gives an empty list, not null.
                IApiReadOnlyCollection<IContract> contracts = propertyDefinition.ContractsWhereThisPropertyDefinitionIsUsed;

                var propertyDefinitionUsage = new PropertyDefinitionUsage()
                {
                    Contracts = new List<Contract>()
                };
                foreach (var contractApiObj in contracts)
                {
                    // Each contract is mapped one by one and appended in the order the collection
                    // yields them.
                    var contract = Map<IContract, Contract>(contractApiObj);

                    propertyDefinitionUsage.Contracts.Add(contract);
                }
                // HasValues is copied as the definition reports it, independently of the contract
                // list.
                propertyDefinitionUsage.HasValues = propertyDefinition.HasValues;

                return propertyDefinitionUsage;
            }, cancellationToken);
    
        #region IPropertyDefinitionDataService

        /// <summary>
        /// The web TypeId is cast to IdentifiableObjectType by its integer value, which relies on
        /// both enumerations numbering the same types alike.
        /// </summary>
        private static IdentifiableObject ToIdentifier(IWebIdentifiable identifier)
            => IdentifiableObject.Create(identifier.ObjectId, (IdentifiableObjectType)identifier.TypeId);

        /// <summary>
        /// The definition with the items of its kind, read from the API object (the older map leaves the kind and the items out).
        /// </summary>
        private IWebPropertyDefinitionWithItems ToModel(IPropertyDefinition propertyDefinition)
        {
            // The base fields come from Map; DataType is then set from the API type by its integer
            // value.
            var definition = Map<IPropertyDefinition, PropertyDefinitionWithItems>(propertyDefinition);
            definition.DataType = (PropertyDataType)(int)propertyDefinition.Type;
            // The first matching case wins and fills exactly one item list; kinds without a case
            // here, such as string or boolean definitions, get no item list at all.
            switch (propertyDefinition)
            {
                case IEnumPropertyDefinition e:
                    definition.EnumItems = e.Items.Select(i => Mapper.Map<IEnumPropertyDefinitionItem, EnumPropertyDefinitionItem>(i)).ToList();
                    break;
                case IEnumStringPropertyDefinition e:
                    definition.EnumStringItems = e.Items.Select(i => Mapper.Map<IEnumStringItem, EnumStringItem>(i)).ToList();
                    break;
                case IEnumBoolPropertyDefinition e:
                    definition.EnumBoolItems = e.Items.Select(i => Mapper.Map<IEnumBoolItem, EnumBoolItem>(i)).ToList();
                    break;
                case IEnumIntPropertyDefinition e:
                    definition.EnumIntItems = e.Items.Select(i => Mapper.Map<IEnumIntItem, EnumIntItem>(i)).ToList();
                    break;
                case IEnumDoublePropertyDefinition e:
                    definition.EnumDoubleItems = e.Items.Select(i => Mapper.Map<IEnumDoubleItem, EnumDoubleItem>(i)).ToList();
                    break;
                case ISetPropertyDefinition e:
                    definition.SetItems = e.Items.Select(i => Mapper.Map<ISetPropertyDefinitionItem, SetPropertyDefinitionItem>(i)).ToList();
                    break;
                // Only a double definition with a measure entity gets MeasureUnits, one per unit
                // of that entity; a double definition without one is left without units.
                case IDoublePropertyDefinition { MeasureEntity: not null } d:
                    definition.MeasureUnits = d.MeasureEntity.Units.Select(u => Mapper.Map<IMeasureUnit, Welletec.Polynom.Web.Api.Data.Measurement.MeasureUnit>(u)).ToList();
                    break;
            }

            // PropertyModels builds the web result from the filled definition; the table columns
            // and owner group are added to that result afterwards.
            var result = PropertyModels.ToDefinitionWithItems(definition);
            // A table definition's columns: the definitions of its column sources.
            if (propertyDefinition is ITablePropertyDefinition table)
                result.TableColumns = table.Columns.Select(c => (IWebPropertyDefinition)ToModel(c.PropertySource.Definition)).ToList();
            // The owner group is set only when OwnerBaseGroup is an IApiObject, and OwnerBaseGroup
            // receives the same instance as OwnerGroup; its type is converted by integer value.
            if (propertyDefinition.OwnerBaseGroup is IApiObject group)
            {
                result.OwnerGroup = new Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base.IdentifiableObject
                {
                    ObjectId = group.ObjectId, TypeId = (WebIdentifiableObjectType)(int)group.ObjectType
                };
                result.OwnerBaseGroup = result.OwnerGroup;
            }
            return result;
        }

        /// <summary>
        /// The definition is read from the session again for every call, so the web model reflects
        /// the session's state at that moment.
        /// </summary>
        private Task<IWebPropertyDefinitionWithItems> ToModelAsync(IdentifiableObject identifier, CancellationToken cancellationToken)
            => Run(() => ToModel(Session.Objects.Get<IPropertyDefinition>(CreateIdentifier(identifier)) ?? throw DataNotFoundException.PropertyDefinition()), cancellationToken);

        /// <inheritdoc />
        public async Task<IWebPropertyDefinitionWithItems> GetByIdAsync(IGetByIdRequest request, CancellationToken cancellationToken = default)
            => await ToModelAsync(ToIdentifier(request), cancellationToken);

        /// <summary>
        /// Two steps: GetByUidAsync returns the older model, which then serves as the identifier
        /// for ToModelAsync, so the definition is fetched from the session twice.
        /// </summary>
        async Task<IWebPropertyDefinitionWithItems?> IPropertyDefinitionDataService.GetByUidAsync(string uid, CancellationToken cancellationToken)
            => await ToModelAsync(await GetByUidAsync(uid, cancellationToken), cancellationToken);

        async Task<IWebPropertyDefinitionWithItems?> IPropertyDefinitionDataService.GetByCodeAsync(string code, CancellationToken cancellationToken)
            => await ToModelAsync(await GetByCodeAsync(code, cancellationToken), cancellationToken);

        /// <summary>
        /// Each definition of the group is converted one after another, keeping the group's order;
        /// an empty group yields an empty list.
        /// </summary>
        async Task<List<IWebPropertyDefinition>> IPropertyDefinitionDataService.GetByGroupAsync(int propertyDefinitionGroupId, CancellationToken cancellationToken)
        {
            var definitions = new List<IWebPropertyDefinition>();
            foreach (var definition in await GetByGroupAsync(propertyDefinitionGroupId, cancellationToken))
            {
                definitions.Add(await ToModelAsync(definition, cancellationToken));
            }
            return definitions;
        }

        /// <summary>
        /// The web type enum is cast by integer value; the created object is then read again and
        /// returned as the web model.
        /// </summary>
        async Task<IWebPropertyDefinition?> IPropertyDefinitionDataService.CreateAsync(int groupId, WebIdentifiableObjectType typeId, string name, string description,
            string code, int? measureEntityId, CancellationToken cancellationToken)
            => await ToModelAsync(await CreateAsync(groupId, (IdentifiableObjectType)typeId, name, description, code, measureEntityId, cancellationToken), cancellationToken);

        /// <summary>
        /// A null or Undefined web type becomes null, so UpdateAsync attempts no retype; any other
        /// value is cast to PropertyDataType by its number.
        /// </summary>
        async Task<IWebPropertyDefinition?> IPropertyDefinitionDataService.UpdateAsync(int objectId, WebIdentifiableObjectType typeId, WebPropertyType? type, string name,
            string description, string code, int? measureEntityId, CancellationToken cancellationToken)
            => await ToModelAsync(await UpdateAsync(objectId, (IdentifiableObjectType)typeId,
                type is null or WebPropertyType.Undefined ? null : (PropertyDataType)(int)type.Value, name, description, code, measureEntityId, cancellationToken), cancellationToken);

        /// <summary>
        /// Only converts the web identifier; the deletion itself is done by DeleteAsync above.
        /// </summary>
        Task IPropertyDefinitionDataService.DeleteAsync(IWebIdentifiable propertyDefinitionId, CancellationToken cancellationToken)
            => DeleteAsync(ToIdentifier(propertyDefinitionId), cancellationToken);

        /// <summary>
        /// Converts the identifier and passes every value through unchanged; which one is used is
        /// decided by the definition's kind in AddItemAsync.
        /// </summary>
        Task IPropertyDefinitionDataService.AddItemAsync(IWebIdentifiable identifier, string? stringValue, int? integerValue, double? doubleValue, bool? boolValue,
            string? description, CancellationToken cancellationToken)
            => AddItemAsync(ToIdentifier(identifier), stringValue, integerValue, doubleValue, boolValue, description, cancellationToken);

        /// <summary>
        /// Converts the identifier and forwards to RemoveItemAsync, which throws if the item cannot
        /// be removed.
        /// </summary>
        Task IPropertyDefinitionDataService.RemoveItemAsync(IWebIdentifiable identifier, string? stringValue, int? integerValue, double? doubleValue, bool? boolValue,
            CancellationToken cancellationToken)
            => RemoveItemAsync(ToIdentifier(identifier), stringValue, integerValue, doubleValue, boolValue, cancellationToken);

        /// <summary>
        /// Both the table and the column identifiers are converted before calling AddColumnAsync.
        /// </summary>
        Task IPropertyDefinitionDataService.AddColumnAsync(IWebIdentifiable identifier, IWebIdentifiable columnIdentifier, CancellationToken cancellationToken)
            => AddColumnAsync(ToIdentifier(identifier), ToIdentifier(columnIdentifier), cancellationToken);

        /// <summary>
        /// Both identifiers are converted; the column is then matched by its code inside
        /// RemoveColumnAsync.
        /// </summary>
        Task IPropertyDefinitionDataService.RemoveColumnAsync(IWebIdentifiable identifier, IWebIdentifiable columnIdentifier, CancellationToken cancellationToken)
            => RemoveColumnAsync(ToIdentifier(identifier), ToIdentifier(columnIdentifier), cancellationToken);

        /// <inheritdoc />
        public Task UpdateColumnAsync(IUpdateColumnRequest request, CancellationToken cancellationToken)
        {
            // Turns an Optional flag into a nullable bool: an absent option becomes null, which
            // UpdateColumnAsync reads as leave unchanged.
            static bool? Value(Welletec.Polynom.Web.Api.Data.Optional<bool> option) => option.HasValue ? option.Value : null;

            // An absent NameInTable becomes null so the name stays as it is, and Values are
            // converted to the older value model only when present.
            return UpdateColumnAsync(ToIdentifier(request.Identifier), ToIdentifier(request.ColumnIdentifier),
                request.NameInTable.GetValueOrDefault(null!), request.Values.HasValue ? PropertyModels.ToOldValues(request.Values.Value) : null,
                Value(request.IsDefaultIfEmpty), Value(request.IsMandatory), Value(request.IsUnique), Value(request.IsUniqueInTable),
                Value(request.IsDynamic), Value(request.IsIndexable), Value(request.IsHidden), Value(request.IsReadOnly), cancellationToken);
        }

        /// <summary>
        /// Converts the identifier and returns the answer from CanMoveToGroupAsync unchanged, false
        /// when the object is neither a definition nor a group.
        /// </summary>
        Task<bool> IPropertyDefinitionDataService.CanMoveToGroupAsync(IWebIdentifiable objectIdentifier, int groupId, CancellationToken cancellationToken)
            => CanMoveToGroupAsync(ToIdentifier(objectIdentifier), groupId, cancellationToken);

        /// <summary>
        /// Converts the identifier and forwards to MoveToGroupAsync, which does no CanMoveTo check.
        /// </summary>
        Task IPropertyDefinitionDataService.MoveToGroupAsync(IWebIdentifiable objectIdentifier, int groupId, CancellationToken cancellationToken)
            => MoveToGroupAsync(ToIdentifier(objectIdentifier), groupId, cancellationToken);

        async Task<IWebPropertyDefinitionUsage> IPropertyDefinitionDataService.GetPropertyDefinitionUsageAsync(int objectId, WebIdentifiableObjectType typeId, CancellationToken cancellationToken)
        {
            // The web type enum is passed on as its integer value.
            var usage = await GetPropertyDefinitionUsageAsync(objectId, (int)typeId, cancellationToken);
            return new Welletec.Polynom.Web.Api.Data.Models.Properties.Definition.PropertyDefinitionUsage
            {
                HasValues = usage.HasValues,
                Contracts = usage.Contracts.Select(c =>
                {
                    // Fill sets the base fields of the new web contract; Code, AbsoluteCode and
                    // Description are then copied explicitly from the older contract model.
                    var contract = PropertyModels.Fill(new Welletec.Polynom.Web.Api.Data.Models.Properties.Contract(), c);
                    contract.Code = c.Code;
                    contract.AbsoluteCode = c.AbsoluteCode;
                    contract.Description = c.Description;
                    return (Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.IContract)contract;
                }).ToList()
            };
        }

        /// <inheritdoc />
        public Task<IWebPropertyDefinition?> GetByAbsoluteCodeAsync(IGetByAbsoluteCodeRequest request, CancellationToken cancellationToken)
            => Run<IWebPropertyDefinition?>(() => ToModel(Session.Objects.AllPropertyDefinitions.FirstOrDefault(d => d.AbsoluteCode == request.AbsoluteCode) ?? throw DataNotFoundException.PropertyDefinition()), cancellationToken);

        /// <inheritdoc />
        public Task<IWebPropertyDefinitionWithItems?> GetByNameAsync(IGetByNameRequest request, CancellationToken cancellationToken)
            => Run<IWebPropertyDefinitionWithItems?>(() =>
            {
                // A strict search takes the whole name; otherwise the first definition whose name holds the text.
                var propertyDefinition = Session.Objects.AllPropertyDefinitions.FirstOrDefault(d => request.UseStrictMatchSearch
                                             ? string.Equals(d.Name, request.Name, StringComparison.InvariantCultureIgnoreCase)
                                             : (d.Name ?? string.Empty).Contains(request.Name ?? string.Empty, StringComparison.InvariantCultureIgnoreCase))
                                         ?? throw DataNotFoundException.PropertyDefinition();
                // In a non-strict search a null or empty Name is contained in every name, so the
                // first definition in AllPropertyDefinitions is returned; the text "len" would
                // match "Length", while a strict search for "len" would not.
                return ToModel(propertyDefinition);
            }, cancellationToken);

        #endregion
}
}
