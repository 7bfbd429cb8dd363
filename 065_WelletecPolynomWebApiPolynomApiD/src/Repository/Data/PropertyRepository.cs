/*
 * Writes values, linked references and formulas onto properties of objects held in the Polynom
 * session, on behalf of the web layer's IPropertyDataService. Each public entry point resolves the
 * owner, the property definition and the current concept through Session.Objects.Get, finds the
 * owner's property for that definition, and then changes it. ProcessReadonlyProperties guards
 * these writes: it rejects system-maintained dates and users, properties without write access,
 * applicability without permission, read-only contract sources and inherited values the
 * realization does not own. The explicit interface members convert web models to the older
 * IdentifiableObject and AblePropertyValues models through PropertyModels before delegating.
 * SetFormula places formulas on a property, a table column or a single table cell, and then
 * re-evaluates the property.
 */
using System.Reflection;
using Welletec.Polynom.Api;
using Welletec.Polynom.Api.Metadata;
using Welletec.Polynom.Api.Measurement;
using Welletec.Polynom.Web.Api.Data;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.Data.ValueData;
using Microsoft.Extensions.Logging;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.PropertyContainer;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Common;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Welletec.Polynom.Web.Exceptions;
using Welletec.Polynom.Web.Localization.Resources;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Mapping.Profile;
using IWebIdentifiable = Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base.IIdentifiableObject;
using IWebAblePropertyValues = Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners.IAblePropertyValues;
using IWebAblePropertyValuesRequest = Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base.IAblePropertyValuesRequest;
using IWebPropertyFormulaInfo = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Formulas.IPropertyFormulaInfo;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data;


/// <summary>
/// Репозиторий свойств
/// </summary>
public class PropertyRepository : Repository<IdentifiableObject>, IPropertyDataService
{
    /// <summary>
    /// Логгер
    /// </summary>
    public ILogger<PropertyRepository> Logger { get; }

    /// <summary>
    /// Passed to AblePropertyHelper when value data is built from the request values.
    /// </summary>
    private readonly IFileManagerService _fileManagerService;

    /// <summary>
    /// Конструктор
    /// </summary>
    public PropertyRepository(ILogger<PropertyRepository> logger,
        IPolynomApiMapper mapper,
        global::Welletec.Polynom.Api.ISession session,
        IFileManagerService fileManagerService) : base(mapper, session)
    {
        Logger = logger;
        _fileManagerService = fileManagerService;
    }

    /// <inheritdoc/>
    public async Task AssignPropertyValue(AblePropertyValues values,
        IdentifiableObject propertyOwnerId,
        IdentifiableObject propertyDefinitionId,
        IdentifiableObject? propertyValue,
        IdentifiableObject currentConceptId,
        bool checkReadonly)
    {
        var propertyOwner = Session.Objects.Get<IPropertyOwner>(CreateIdentifier(propertyOwnerId.ObjectId, propertyOwnerId.TypeId));
        // A null concept id becomes an identifier built from object id 0 and type id 0, so this
        // line does not dereference null.
        var concreteConcept = Session.Objects.Get<IConcept>(CreateIdentifier(currentConceptId?.ObjectId ?? 0, currentConceptId?.TypeId ?? 0));
        // A null definition id becomes a new IdentifiableObject before the lookup.
        var propertyDefinition = Session.Objects.Get<IPropertyDefinition>(CreateIdentifier(propertyDefinitionId ?? new IdentifiableObject()));

        // When checkReadonly is false, none of the guards in ProcessReadonlyProperties run, so
        // system-maintained and restricted properties are written without those checks.
        if (checkReadonly)
        {
            ProcessReadonlyProperties(propertyOwner, propertyDefinition, concreteConcept);
        }

        // With interface-typed operands, == compares references, so the match needs the definition
        // instance from Session.Objects to be the same object the owner's Properties hold.
        var property = propertyOwner.Properties.FirstOrDefault(p => p.Definition == propertyDefinition)
            ?? throw DataNotFoundException.Property();

        // A linked property's value is left unchanged and no error is raised; linked properties
        // take their target through AssignLinkedPropertyValue.
        if (property.IsLinked)
        {
            return;
        }

        // The evaluated state is read before the new value data is built and assigned.
        var isEvaluated = CheckIfEvaluated(property);

        // The selected value's object id is passed, or null when no propertyValue was given.
        var propertyValueData = await AblePropertyHelper.GetPropertyValueDataAsync(Session, _fileManagerService, values, propertyDefinition, propertyValue?.ObjectId);

        // This sets the same flag that SetFormula clears when it assigns a formula, so a direct
        // value and a formula assignment move it in opposite directions.
        if (isEvaluated && property.EvaluationPropertyInfo != null)
        {
            property.EvaluationPropertyInfo.UsePropertyValue = true;
        }

        // The actual write happens on the owner, scoped to the resolved concept.
        propertyOwner.AssignPropertyValue(propertyDefinition, concreteConcept, propertyValueData);
    }

    /// <inheritdoc/>
    public void AssignLinkedPropertyValue(IdentifiableObject linkedProperty,
        IdentifiableObject propertyOwnerId,
        IdentifiableObject propertyDefinitionId,
        IdentifiableObject currentConceptId)
    {
        var propertyOwner = Session.Objects.Get<IPropertyOwner>(CreateIdentifier(propertyOwnerId.ObjectId, propertyOwnerId.TypeId));
        var propertyDefinition = Session.Objects.Get<IPropertyDefinition>(CreateIdentifier(propertyDefinitionId?.ObjectId ?? 0, propertyDefinitionId?.TypeId ?? 0));
        var concreteConcept = Session.Objects.Get<IConcept>(CreateIdentifier(currentConceptId?.ObjectId ?? 0, currentConceptId?.TypeId ?? 0));

        var property = propertyOwner.Properties.FirstOrDefault(p => p.Definition == propertyDefinition)
            ?? throw DataNotFoundException.Property();

        // Unlike AssignPropertyValue, the guards always run here, and only after the property has
        // been found.
        ProcessReadonlyProperties(propertyOwner, propertyDefinition, concreteConcept);

        // For a property that is not linked, nothing is changed and no error is raised.
        if (property.IsLinked)
        {
            var itemLinkedWrappedInFormula = Session.Objects.Get<IElement>(CreateIdentifier(linkedProperty ?? new IdentifiableObject()));
            // If the element lookup yields null, the method throws Element not found instead of
            // clearing the link.
            property.LinkedPropertyInfo.LinkableItem = itemLinkedWrappedInFormula ?? throw DataNotFoundException.Element();
        }
    }

    /// <inheritdoc/>
    public void AssignFormulaPropertyValue(PropertyFormulaInfo propertyFormulaInfo,
        IdentifiableObject propertyOwnerId,
        IdentifiableObject propertyDefinitionId,
        IdentifiableObject currentConceptId)
    {
        var propertyOwner = Session.Objects.Get<IPropertyOwner>(CreateIdentifier(propertyOwnerId.ObjectId, propertyOwnerId.TypeId));
        var propertyDefinition = Session.Objects.Get<IPropertyDefinition>(CreateIdentifier(propertyDefinitionId?.ObjectId ?? 0, propertyDefinitionId?.TypeId ?? 0));
        var concreteConcept = Session.Objects.Get<IConcept>(CreateIdentifier(currentConceptId?.ObjectId ?? 0, currentConceptId?.TypeId ?? 0));

        var property = propertyOwner.Properties.FirstOrDefault(p => p.Definition == propertyDefinition)
            ?? throw DataNotFoundException.Property();

        // The guards always run before any formula is set.
        ProcessReadonlyProperties(propertyOwner, propertyDefinition, concreteConcept);

        SetFormula(propertyFormulaInfo, property);
    }

    /// <summary>
    /// The checks run in a fixed order and the first failing one throws a BadRequestException, so
    /// the message reflects the earliest rule broken.
    /// </summary>
    private void ProcessReadonlyProperties(IPropertyOwner propertyOwner, IPropertyDefinition propertyDefinition, IContract? contract)
    {
        // Each of the four system definitions (modification date, creation date, creator, editor)
        // is fetched on every call and compared by AbsoluteCode.
        var modifiedUtcPropertyKind = Session.Objects.GetKnownPropertyDefinition(KnownPropertyDefinitionKind.ModificationDate).AbsoluteCode;
        if (propertyDefinition.AbsoluteCode == modifiedUtcPropertyKind)
        {
            throw new BadRequestException(ErrorStrings.LastModifiedAutomaticallySet);
        }

        var createdUtcPropertyKind = Session.Objects.GetKnownPropertyDefinition(KnownPropertyDefinitionKind.CreationDate).AbsoluteCode;
        if (propertyDefinition.AbsoluteCode == createdUtcPropertyKind)
        {
            throw new BadRequestException(ErrorStrings.DateCreationAutomaticallySet);
        }

        var createdByPropertyKind = Session.Objects.GetKnownPropertyDefinition(KnownPropertyDefinitionKind.Creator).AbsoluteCode;
        if (propertyDefinition.AbsoluteCode == createdByPropertyKind)
        {
            throw new BadRequestException(ErrorStrings.CreatedByAutomaticallySet);
        }

        var modifiedByPropertyKind = Session.Objects.GetKnownPropertyDefinition(KnownPropertyDefinitionKind.Editor).AbsoluteCode;
        if (propertyDefinition.AbsoluteCode == modifiedByPropertyKind)
        {
            throw new BadRequestException(ErrorStrings.UpdatedByAutomaticallySet);
        }

        // The property is looked up again, this time by Code with default collection options, and
        // a missing match throws Property not found.
        var property = propertyOwner
            .GetProperties(PropertyCollectionOptions.Default)
            .FirstOrDefault(x => x.Definition.Code == propertyDefinition.Code)
            ?? throw DataNotFoundException.Property();

        if (property != null && !property.WriteAccess)
        {
            throw new BadRequestException(ErrorStrings.UpdateIsRestricted);
        }

        // The permission is read on every call, even for definitions unrelated to applicability.
        var permissions = Session.Objects.GetKnownPermission(KnownPermissionKind.EditApplicability).CurrentUserHasPermission;
        // This is a substring test, so it applies to any definition whose absolute code contains
        // "pd:@Applicability".
        if (propertyDefinition.AbsoluteCode.Contains("pd:@Applicability") && !permissions)
        {
            throw new BadRequestException(ErrorStrings.ApplicabilityChangeRestricted);
        }

        if (property?.ContractPropertySource?.IsReadOnly == true)
        {
            throw new BadRequestException(ErrorStrings.PropertyReadonly);
        }

        // Contract rules are checked only when a concept was resolved.
        if (contract != null)
        {
            var contractRealization = contract.GetContractRealization(propertyOwner);
            // Only concept property sources are checked further; any other source ends the checks
            // here.
            if (property?.ContractPropertySource is not IConceptPropertySource cps)
            {
                return;
            }

            // Only an explicit false blocks the write: a null realization yields null, and null ==
            // false is false, so the write goes ahead.
            if (cps.IsInherited && contractRealization?.OwnPropertyValues == false)
            {
                throw new BadRequestException(ErrorStrings.PropertyValuesInherited);
            }
        }
    }

    /// <summary>
    /// The whole-property, column and cell parts are independent and any combination may apply;
    /// Evaluate runs at the end in every case, even when propertyFormulaInfo is null.
    /// </summary>
    private void SetFormula(PropertyFormulaInfo? propertyFormulaInfo, IProperty property)
    {
        if (propertyFormulaInfo?.FormulaInfo != null)
        {
            var formula = Session.Objects.Get<IFormula>(CreateIdentifier(propertyFormulaInfo.FormulaInfo));

            // The formula is set only when the property has evaluation info, and UsePropertyValue
            // is then cleared.
            if (property.EvaluationPropertyInfo != null)
            {
                property.EvaluationPropertyInfo.Formula = formula;
                property.EvaluationPropertyInfo.UsePropertyValue = false;
            }
        }

        if (propertyFormulaInfo?.TablePropertyColumnFormula != null)
        {
            // A missing column formula id becomes a new IdentifiableObject before the lookup.
            var columnFormula = Session.Objects.Get<IFormula>(CreateIdentifier(propertyFormulaInfo.TablePropertyColumnFormula.Formula ?? new IdentifiableObject()));
            var tablePropertyDefinitionColumnId = propertyFormulaInfo.TablePropertyColumnFormula.PropertyDefinition;
            var tablePropertyDefinitionColumnObject = Session.Objects.Get<ITablePropertyDefinitionColumn>(CreateIdentifier(tablePropertyDefinitionColumnId ?? new IdentifiableObject()));
            // The column is matched by its definition column reference; SingleOrDefault throws if
            // more than one column matches, and no match throws Property not found.
            var tablePropertyValueColumn = (property.Value as ITablePropertyValue)!.Columns
                .SingleOrDefault(x => x.TablePropertyDefinitionColumn == tablePropertyDefinitionColumnObject) ?? throw DataNotFoundException.Property();

            tablePropertyValueColumn.Formula = columnFormula;
        }

        if (propertyFormulaInfo?.TablePropertyRowFormula != null)
        {
            var rowFormula = Session.Objects.Get<IFormula>(CreateIdentifier(propertyFormulaInfo.TablePropertyRowFormula?.Formula ?? new IdentifiableObject()));

            var tableProperty = (property.Value as ITablePropertyValue)!;
            // ColumnNumber is a zero-based position, so 2 selects the third column; a missing
            // value selects the first column and an index out of range throws
            // IndexOutOfRangeException.
            var tablePropertyColumn = tableProperty.Columns
                .ToArray()[propertyFormulaInfo.TablePropertyRowFormula?.ColumnNumber ?? 0];
            var tablePropertyColumnDefinition = tablePropertyColumn.TablePropertyDefinitionColumn.GetPropertyDefinition();
            // RowNumber is a zero-based position in the same way; for example, 0 selects the first
            // row.
            var tablePropertyRow = tableProperty.Rows
                .ToArray()[propertyFormulaInfo.TablePropertyRowFormula?.RowNumber ?? 0];
            var tablePropertyRowProperties = tablePropertyRow.GetProperties(PropertyCollectionOptions.Default);

            // Within the chosen row, the cell is the property whose definition equals the chosen
            // column's definition.
            var tablePropertyRowProperty = tablePropertyRowProperties.FirstOrDefault(p => p.Definition.Equals(tablePropertyColumnDefinition)) ?? throw DataNotFoundException.Property();

            // Only this cell gets the formula, and its own UsePropertyValue flag is cleared.
            tablePropertyRowProperty.EvaluationPropertyInfo.Formula = rowFormula;
            tablePropertyRowProperty.EvaluationPropertyInfo.UsePropertyValue = false;
        }

        // Evaluation runs after all formula changes so the property reflects them together.
        property.Evaluate();
    }

    /// <summary>
    /// Returns true if the property itself has an appointed formula, or if it is a table whose
    /// columns have a matching formula in the owner's base group.
    /// </summary>
    private bool CheckIfEvaluated(IProperty property)
    {
        var isEvaluated = property.EvaluationPropertyInfo?.AppointedFormula is not null;

        var isTablePropertyCellEvaluated = false;
        if (property.Definition is ITablePropertyDefinition)
        {
            foreach (var column in (property.Value as ITablePropertyValue)!.Columns)
            {
                // Table cells count only when the property has a contract property source.
                if (property.ContractPropertySource != null)
                {
                    // The wrapper for this column's definition column; it is null when none
                    // matches.
                    var nestedWrapper = property.ContractPropertySource.NestedContractPropertySourceWrappers.AsEnumerable()
                        .FirstOrDefault(wrapper => wrapper.NestedItem == column.TablePropertyDefinitionColumn);

                    // This applies only when the column's owner is a base group member whose group
                    // is an IFormulaAppointer.
                    if (column.OwnerValue.Owner is IBaseGroupMember { OwnerBaseGroup: IFormulaAppointer formulaAppointer })
                    {
                        _ = formulaAppointer.AllAppointedFormulas.Count;

                        // The |= carries a true result across columns, so one matching column is
                        // enough; when nestedWrapper is null, the test matches formulas whose
                        // target qualifier is null.
                        isTablePropertyCellEvaluated |= formulaAppointer.AllAppointedFormulas.Any(formula => formula.FormulaTargetQualifier == nestedWrapper);
                    }
                }
            }
        }

        return isEvaluated || isTablePropertyCellEvaluated;
    }

    #region IPropertyDataService

    /// <summary>
    /// Converts through PropertyModels.ToOldId; the ! only silences the nullable warning.
    /// </summary>
    private static IdentifiableObject ToIdentifier(IWebIdentifiable? identifier) => PropertyModels.ToOldId(identifier)!;

    /// <summary>
    /// The formula info of a request as the older model the formula assignment reads.
    /// </summary>
    internal static PropertyFormulaInfo ToFormulaInfo(IWebPropertyFormulaInfo? info) => new()
    {
        FormulaInfo = PropertyModels.ToOldId(info?.FormulaInfo)!,
        TablePropertyColumnFormula = info?.TablePropertyColumnFormula is { } column
            ? new Welletec.Polynom.Web.Api.Data.ValueData.Table.TablePropertyColumnFormula { Formula = ToIdentifier(column.Formula), PropertyDefinition = ToIdentifier(column.PropertyDefinition) }
            : null!,
        TablePropertyRowFormula = info?.TablePropertyRowFormula is { } row
            ? new Welletec.Polynom.Web.Api.Data.ValueData.Table.TablePropertyRowFormula { Formula = ToIdentifier(row.Formula), ColumnNumber = row.ColumnNumber, RowNumber = row.RowNumber }
            : null!
    };

    /// <summary>
    /// The plain values variant converts and delegates without filling in enum descriptions.
    /// </summary>
    Task IPropertyDataService.AssignPropertyValue(IWebAblePropertyValues values, IWebIdentifiable propertyOwnerId, IWebIdentifiable propertyDefinitionId,
        IWebIdentifiable propertyValue, IWebIdentifiable currentConceptId, bool checkReadonly)
        => AssignPropertyValue(PropertyModels.ToOldValues(values), ToIdentifier(propertyOwnerId), ToIdentifier(propertyDefinitionId),
            PropertyModels.ToOldId(propertyValue), PropertyModels.ToOldId(currentConceptId)!, checkReadonly);

    Task IPropertyDataService.AssignPropertyValue(IWebAblePropertyValuesRequest values, IWebIdentifiable propertyOwnerId, IWebIdentifiable propertyDefinitionId,
        IWebIdentifiable propertyValue, IWebIdentifiable currentConceptId, bool checkReadonly)
    {
        var oldValues = PropertyModels.ToOldValues(values);
        // Changes oldValues in place before they are handed to AssignPropertyValue.
        CompleteEnumItems(oldValues, ToIdentifier(propertyDefinitionId), PropertyModels.ToOldId(propertyValue));
        return AssignPropertyValue(oldValues, ToIdentifier(propertyOwnerId), ToIdentifier(propertyDefinitionId),
            PropertyModels.ToOldId(propertyValue), PropertyModels.ToOldId(currentConceptId)!, checkReadonly);
    }

    /// <summary>
    /// A request's enumeration value carries the item's value only; the assignment matches the item by value and
    /// description, so the description is taken from the definition's item of that value.
    /// </summary>
    internal void CompleteEnumItems(AblePropertyValues values, IdentifiableObject? definitionId, IdentifiableObject? valueId)
    {
        // Without both ids there is nothing to match, so the values are left as they are.
        if (definitionId is null || valueId is null)
            return;

        // The switch picks the enum kind from the definition's runtime type; non-enum definitions
        // match no case and nothing changes.
        switch (Session.Objects.Get<IPropertyDefinition>(CreateIdentifier(definitionId)))
        {
            case IEnumBoolPropertyDefinition d:
                // Only entries for this value id that have a value are touched, and ??= keeps any
                // description already present. For example, Value 3 with a null description and a
                // definition item 3 labelled "High" gets "High"; with no matching item the
                // description stays null.
                foreach (var v in values.EnumBoolProperties.Where(x => x.ObjectId == valueId.ObjectId && x.Value != null))
                    v.Value.Description ??= d.Items.FirstOrDefault(i => i.Value == v.Value.Value)?.Description!;
                break;
            case IEnumDoublePropertyDefinition d:
                // Doubles are compared with Equals rather than ==, which unlike == treats NaN as
                // equal to NaN.
                foreach (var v in values.EnumDoubleProperties.Where(x => x.ObjectId == valueId.ObjectId && x.Value != null))
                    v.Value.Description ??= d.Items.FirstOrDefault(i => i.Value.Equals(v.Value.Value))?.Description!;
                break;
            case IEnumIntPropertyDefinition d:
                // Integer items are matched by value in the same way.
                foreach (var v in values.EnumIntProperties.Where(x => x.ObjectId == valueId.ObjectId && x.Value != null))
                    v.Value.Description ??= d.Items.FirstOrDefault(i => i.Value == v.Value.Value)?.Description!;
                break;
            case IEnumStringPropertyDefinition d:
                // String items are matched by value with ==, which compares string contents.
                foreach (var v in values.EnumStringProperties.Where(x => x.ObjectId == valueId.ObjectId && x.Value != null))
                    v.Value.Description ??= d.Items.FirstOrDefault(i => i.Value == v.Value.Value)?.Description!;
                break;
        }
    }

    /// <summary>
    /// Converts the three ids and delegates to the linked-value assignment.
    /// </summary>
    void IPropertyDataService.AssignLinkedPropertyValue(IWebIdentifiable linkedProperty, IWebIdentifiable propertyOwnerId, IWebIdentifiable propertyDefinitionId,
        IWebIdentifiable currentConceptId)
        => AssignLinkedPropertyValue(ToIdentifier(linkedProperty), ToIdentifier(propertyOwnerId), ToIdentifier(propertyDefinitionId), PropertyModels.ToOldId(currentConceptId)!);

    /// <summary>
    /// Converts the formula info through ToFormulaInfo and delegates to the formula assignment.
    /// </summary>
    void IPropertyDataService.AssignFormulaPropertyValue(IWebPropertyFormulaInfo propertyFormulaInfo, IWebIdentifiable propertyOwnerId, IWebIdentifiable propertyDefinitionId,
        IWebIdentifiable currentConceptId)
        => AssignFormulaPropertyValue(ToFormulaInfo(propertyFormulaInfo), ToIdentifier(propertyOwnerId), ToIdentifier(propertyDefinitionId), PropertyModels.ToOldId(currentConceptId)!);

    #endregion
}
