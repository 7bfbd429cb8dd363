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

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data
{
    /// <see cref="IPropertyDefinitionRepository"/>
    public class PropertyDefinitionRepository : Repository<NamedObject>, IPropertyDefinitionRepository
    {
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
                // Guid.Parse throws a FormatException for a uid that is not a well-formed GUID,
                // before any lookup takes place.
                var guid = Guid.Parse(uid);
                var propertyDefinition = Session.Objects.Get<IPropertyDefinition>(guid)
                                         ?? throw new DataNotFoundException();
                return Map<IPropertyDefinition, PropertyDefinition>(propertyDefinition);
            }, cancellationToken);

        /// <see cref="IPropertyDefinitionRepository.GetByCodeAsync"/>
        public async Task<PropertyDefinition> GetByCodeAsync(string code, CancellationToken cancellationToken = default) =>
            await Run(() =>
            {
                var propertyDefinition = Session.Objects.GetByCode<IPropertyDefinition>(code)
                                         ?? throw new DataNotFoundException();
                return Map<IPropertyDefinition, PropertyDefinition>(propertyDefinition);
            }, cancellationToken);

        /// <see cref="IPropertyDefinitionRepository.GetByGroupAsync"/>
        public async Task<List<PropertyDefinition>> GetByGroupAsync(int propertyDefinitionGroupId, CancellationToken cancellationToken) =>
            await Run(() =>
            {
                // The numeric id is tagged with the group object type, so the identifier only
                // resolves to groups.
                var propertyDefinitionGroup = Session.Objects.Get<IPropDefGroup>(CreateIdentifier(propertyDefinitionGroupId, IdentifiableObjectType.PropertyDefinitionGroup))
                                              ?? throw DataNotFoundException.PropertyDefinitionGroup();

                var propertyDefinitions = new List<PropertyDefinition>();
                // Only the definitions held directly by the group are returned, in the order the
                // group's collection yields them. An empty group gives an empty list, not an
                // error.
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
                 var propertyDefinitionGroup = Session.Objects.Get<IPropDefGroup>(CreateIdentifier(groupId, IdentifiableObjectType.PropertyDefinitionGroup))
                                               ?? throw DataNotFoundException.PropertyDefinitionGroup();
                 IPropertyDefinition propertyDefinition;

                 // Each supported type maps to its own factory on the group, and each one runs in
                 // its own transaction. Any other type, including the group type itself, is
                 // rejected as a bad request, and nothing is written.
                 switch (typeId)
                 {
                     case IdentifiableObjectType.PropertyDefinitionString:
                         propertyDefinition = Transaction(Session, () => propertyDefinitionGroup.CreateStringPropertyDefinition(name, code, description));
                         break;
                     case IdentifiableObjectType.PropertyDefinitionInteger:
                         propertyDefinition = Transaction(Session, () => propertyDefinitionGroup.CreateIntegerPropertyDefinition(name, code, description));
                         break;
                     case IdentifiableObjectType.PropertyDefinitionRtf:
                         propertyDefinition = Transaction(Session, () => propertyDefinitionGroup.CreateRtfPropertyDefinition(name, code, description));
                         break;
                     case IdentifiableObjectType.PropertyDefinitionBoolean:
                         propertyDefinition = Transaction(Session, () => propertyDefinitionGroup.CreateBooleanPropertyDefinition(name, code, description));
                         break;
                     case IdentifiableObjectType.PropertyDefinitionDateTime:
                         propertyDefinition = Transaction(Session, () => propertyDefinitionGroup.CreateDateTimePropertyDefinition(name, code, description));
                         break;
                     case IdentifiableObjectType.PropertyDefinitionImage:
                         propertyDefinition = Transaction(Session, () => propertyDefinitionGroup.CreateImagePropertyDefinition(name, code, description));
                        break;
                    case IdentifiableObjectType.PropertyDefinitionBinary:
                        propertyDefinition = Transaction(Session, () => propertyDefinitionGroup.CreateBinaryPropertyDefinition(name, code, description));
                        break;
                    case IdentifiableObjectType.PropertyDefinitionColor:
                         propertyDefinition = Transaction(Session, () => propertyDefinitionGroup.CreateColorPropertyDefinition(name, code, description));
                         break;
                     case IdentifiableObjectType.PropertyDefinitionGuid:
                         propertyDefinition = Transaction(Session, () => propertyDefinitionGroup.CreateGuidPropertyDefinition(name, code, description));
                         break;
                     case IdentifiableObjectType.PropertyDefinitionOptic:
                         propertyDefinition = Transaction(Session, () => propertyDefinitionGroup.CreateOpticPropertyDefinition(name, code, description));
                         break;
                     case IdentifiableObjectType.PropertyDefinitionEnum:
                         propertyDefinition = Transaction(Session, () => propertyDefinitionGroup.CreateEnumPropertyDefinition(name, code, description));
                         break;
                     case IdentifiableObjectType.PropertyDefinitionSet:
                         propertyDefinition = Transaction(Session, () => propertyDefinitionGroup.CreateSetPropertyDefinition(name, code, description));
                         break;
                     case IdentifiableObjectType.PropertyDefinitionEnumString:
                         propertyDefinition = Transaction(Session, () => propertyDefinitionGroup.CreateEnumStringPropertyDefinition(name, code, description));
                         break;
                     case IdentifiableObjectType.PropertyDefinitionEnumInteger:
                         propertyDefinition = Transaction(Session, () => propertyDefinitionGroup.CreateEnumIntPropertyDefinition(name, code, description));
                         break;
                     case IdentifiableObjectType.PropertyDefinitionEnumDouble:
                         propertyDefinition = Transaction(Session, () => propertyDefinitionGroup.CreateEnumDoublePropertyDefinition(name, code, description));
                         break;
                     case IdentifiableObjectType.PropertyDefinitionEnumBoolean:
                         propertyDefinition = Transaction(Session, () => propertyDefinitionGroup.CreateEnumBoolPropertyDefinition(name, code, description));
                         break;
                     case IdentifiableObjectType.PropertyDefinitionDouble:
                         // A missing measureEntityId is turned into 0, so the lookup fails and the
                         // caller gets the dimension not-found error. The double definition must
                         // have a measure entity. The lookup happens before the transaction, so
                         // nothing is created when it fails.
                         var measureEntity = Session.Objects.Get<IMeasureEntity>(CreateIdentifier(measureEntityId ?? 0, IdentifiableObjectType.MeasureEntity))
                                             ?? throw DataNotFoundException.Dimension();
                         propertyDefinition = Transaction(Session, () => propertyDefinitionGroup.CreateDoublePropertyDefinition(name, code, measureEntity, description));
                         break;
                     case IdentifiableObjectType.PropertyDefinitionTable:
                         propertyDefinition = Transaction(Session, () => propertyDefinitionGroup.CreateTablePropertyDefinition(name, code, description));
                         break;
                     default:
                         throw BadRequestException.IncorrectPropertyDefinitionType();
                 }

                 // The mapping happens after the transaction has finished, so the result reflects
                 // the committed definition with its assigned id.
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
                var propertyDefinition = Session.Objects.Get<IPropertyDefinition>(CreateIdentifier(objectId, typeId))
                                         ?? throw DataNotFoundException.PropertyDefinition();

                Transaction(Session, () =>
                {
                    // Null and empty strings both mean "leave unchanged". A description, name or
                    // code therefore cannot be cleared to an empty value through this method.
                    if (!string.IsNullOrEmpty(description))
                    {
                        propertyDefinition.Description.Value = description;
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
                    // integer values, and the value is then cast to ObjectPropDefType. This relies
                    // on the same numbers standing for the same types in all three enumerations.
                    // If the requested type equals the current one, no retype is attempted.
                    if (type.HasValue && (int)type.Value != (int)propertyDefinition.Type)
                    {
                        // CanChangeType is asked first, so a refused change becomes a
                        // BadRequestException. Because this throws inside the transaction, the
                        // name, code and description edits made above in the same call are not
                        // committed with it.
                        if (propertyDefinition.CanChangeType((ObjectPropDefType)type.Value))
                        {
                            // ChangeType hands back the retyped definition, so the variable is
                            // replaced here. The measure entity step below and the final mapping
                            // must work on the new object, or they would act on and report the old
                            // type.
                            propertyDefinition = propertyDefinition.ChangeType((ObjectPropDefType)type.Value);
                        }
                        else
                        {
                            throw new BadRequestException(ErrorStrings.PropertyDefinitionTypeChangeError);
                        }
                    }
                    // This step runs after the type change on purpose. A definition retyped to
                    // double in this same call can get its measure entity here. If the definition
                    // is not a double after that step, measureEntityId is ignored without any
                    // error.
                    if (measureEntityId.HasValue)
                    {
                        if (propertyDefinition is IDoublePropertyDefinition doublePropertyDefinition)
                        {
                            var measureEntity = Session.Objects.Get<IMeasureEntity>(CreateIdentifier(measureEntityId.Value, IdentifiableObjectType.MeasureEntity));
                            doublePropertyDefinition.MeasureEntity = measureEntity;
                        }
                    }
                });
                return Map<IPropertyDefinition, PropertyDefinition>(propertyDefinition);
            }, cancellationToken);

        /// <see cref="IPropertyDefinitionRepository.DeleteAsync"/>
        public async Task DeleteAsync(IdentifiableObject propertyDefinitionId, CancellationToken cancellationToken) =>
            await Run(() =>
            {
                var propertyDefinition = Session.Objects.Get<IPropertyDefinition>(CreateIdentifier(propertyDefinitionId))
                                         ?? throw DataNotFoundException.PropertyDefinition();

                // Deletion goes through IDeleteableApiObject, so the loaded definition is expected
                // to implement it. Unlike most writes here, the cancellation token is passed on to
                // the transaction.
                Transaction(Session, () => ((IDeleteableApiObject)propertyDefinition).Delete(), cancellationToken);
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

                // A switch on a type pattern takes the first case that matches. If a definition
                // ever implemented more than one of these interfaces, moving the cases around
                // would change which AddItem runs.
                switch (propertyDefinition)
                {
                    // Plain enum and set items carry only a string, and description is dropped for
                    // them. The typed enum kinds store the description next to the value. Only the
                    // value argument that matches the kind is used, and the others are ignored.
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

                // RemoveItem reports failure by returning false instead of throwing. That result
                // is turned into a bad request here, after the transaction call has returned.
                if (!isSuccess)
                {
                    throw new BadRequestException(ErrorStrings.EnumItemCannotBeDeleted);
                }
            }, cancellationToken);


        /// <see cref="IPropertyDefinitionRepository.AddColumnAsync"/>
        public async Task AddColumnAsync(IdentifiableObject identifier, IdentifiableObject columnIdentifier, CancellationToken cancellationToken) =>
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

                // Both the table and the column definition must exist before the column source is
                // created. Either one missing gives the same property-definition not-found error.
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

                // The column is found through the column definition's code, not its id. So the
                // column definition must be looked up first, and it must still carry the code the
                // table knows it by.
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
            // This method is not wrapped in Run. The table lookup, the column lookup and the
            // column resolution all run before the transaction opens, and a missing table or
            // column definition throws before anything is written.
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

            var propertySource = tablePropertyDefinition.GetPropertySource(columnPropertyDefinition.Code);
            var propertyDefinitionColumn = tablePropertyDefinition.GetTablePropertyDefinitionColumn(propertySource);

            await Transaction(Session, async () =>
            {
                if (!string.IsNullOrEmpty(nameInTable))
                {
                    // The name is flagged as manually set before the display name is assigned.
                    // This marks it as a user choice rather than one taken from the column
                    // definition.
                    propertyDefinitionColumn.IsNameManuallySet = true;
                    propertyDefinitionColumn.SetDisplayName(nameInTable);
                }

                if (values is not null)
                {
                    // The value data is built from the column definition and the column's object
                    // id, and this may involve the file manager for file-backed values. A null
                    // result leaves the column's current value untouched.
                    IPropertyValueData? valueData = await AblePropertyHelper.GetPropertyValueDataAsync(Session, _fileManagerService, values, columnPropertyDefinition, columnIdentifier.ObjectId);
                    if (valueData is not null)
                    {
                        propertyDefinitionColumn.AssignPropertyValue(valueData);
                    }
                }

                // Every flag below follows the same rule: null keeps the current setting, and only
                // a supplied value overwrites it.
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
                // The result starts as false. An object that is neither a property definition nor
                // a group therefore reports that it cannot be moved, and does not raise an error.
                bool result = false;
                Transaction(Session, () =>
                {
                    // Both lookups run inside the transaction, so a not-found error aborts it
                    // before any check is made.
                    var propertyDefinitionGroup = Session.Objects.Get<IPropDefGroup>(CreateIdentifier(groupId, IdentifiableObjectType.PropertyDefinitionGroup))
                                                  ?? throw DataNotFoundException.PropertyDefinitionGroup();

                    var apiObject = Session.Objects.Get<IApiObject>(CreateIdentifier(objectIdentifier))
                                    ?? throw DataNotFoundException.ApiObject();

                    // The definition check comes before the group check and returns early, so the
                    // group branch only runs for objects that are not definitions.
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
                Transaction(Session, () =>
                {
                    var propertyDefinitionGroup = Session.Objects.Get<IPropDefGroup>(CreateIdentifier(groupId, IdentifiableObjectType.PropertyDefinitionGroup))
                                                  ?? throw DataNotFoundException.PropertyDefinitionGroup();

                    var apiObject = Session.Objects.Get<IApiObject>(CreateIdentifier(objectIdentifier))
                                    ?? throw DataNotFoundException.ApiObject();

                    // The move follows the same dispatch as CanMoveToGroupAsync. Any other kind of
                    // object is silently left where it is. The move does not call CanMoveTo first,
                    // so callers are expected to check with CanMoveToGroupAsync beforehand.
                    if (apiObject is IPropertyDefinition propertyDefinition)
                    {
                        propertyDefinition.MoveTo(propertyDefinitionGroup);
                        return;
                    }

                    if (apiObject is IPropDefGroup propDefGroup)
                    {
                        propDefGroup.MoveTo(propertyDefinitionGroup);
                    }
                }, cancellationToken);
            }, cancellationToken);

        /// <see cref="IPropertyDefinitionRepository.GetPropertyDefinitionUsageAsync"/>
        public async Task<PropertyDefinitionUsage> GetPropertyDefinitionUsageAsync(int objectId, int typeId, CancellationToken cancellationToken) =>
            await Run(() =>
            {
                IPropertyDefinition propertyDefinition = Session.Objects.Get<IPropertyDefinition>(CreateIdentifier(objectId, typeId))
                                                         ?? throw DataNotFoundException.PropertyDefinition();

                // The usage report lists the contracts that use the definition and says whether
                // any values exist. An unused definition gives an empty contract list, not null.
                IApiReadOnlyCollection<IContract> contracts = propertyDefinition.ContractsWhereThisPropertyDefinitionIsUsed;

                var propertyDefinitionUsage = new PropertyDefinitionUsage()
                {
                    Contracts = new List<Contract>()
                };
                foreach (var contractApiObj in contracts)
                {
                    var contract = Map<IContract, Contract>(contractApiObj);

                    propertyDefinitionUsage.Contracts.Add(contract);
                }
                // HasValues is read straight from the definition, separately from the contract
                // list. A definition can hold values while no contract lists it, and the reverse
                // can also happen.
                propertyDefinitionUsage.HasValues = propertyDefinition.HasValues;

                return propertyDefinitionUsage;
            }, cancellationToken);
    }
}
