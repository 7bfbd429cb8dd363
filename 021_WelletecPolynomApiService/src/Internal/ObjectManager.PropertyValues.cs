/*
 * Converts engine-side objects and property values into API data contracts, and builds comparison
 * metadata for the API. Object lookups first pick a set of runtime classes for the requested
 * object type and then search that set for the id. Property values are classified by the value
 * interface they implement, and that classification selects the per-type conversion in GetValue.
 * Double values are rescaled through their measure unit, and enum and set items are resolved
 * against the property definition before going through GetApiObjectData. Comparison metadata is
 * built as a tree of operations with their options and returned as XML.
 */
#nullable enable
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Welletec.Polynom.Api.DataContract;
using Welletec.Polynom.Api.DataContract.Struct;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata;
using Welletec.Polynom.Api.Objects;
using ComparingConditionDefinitionMetadata = Welletec.Polynom.Api.Objects.ComparingConditionDefinitionMetadata;
using PropertyDefinitionMetadata = Welletec.Polynom.Api.Metadata.Metas.PropertyDefinitionMetadata;
using Welletec.Polynom.Api.Service.Implementations;
using Welletec.Polynom.Api.Service.Implementations.Enumerators;
using Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Common.Values.Boolean;
using Welletec.Polynom.Common.Values.Color;
using Welletec.Polynom.Common.Values.DateTime;
using Welletec.Polynom.Common.Values.Double;
using Welletec.Polynom.Common.Values.EnumValue;
using Welletec.Polynom.Common.Values.EnumWithDescription.Bool;
using Welletec.Polynom.Common.Values.EnumWithDescription.Double;
using Welletec.Polynom.Common.Values.EnumWithDescription.Int;
using Welletec.Polynom.Common.Values.EnumWithDescription.String;
using Welletec.Polynom.Common.Values.Guid;
using Welletec.Polynom.Common.Values.Integer;
using Welletec.Polynom.Common.Values.Optic;
using Welletec.Polynom.Common.Values.Raw;
using Welletec.Polynom.Common.Values.SetValue;
using Welletec.Polynom.Common.Values.String;
using Welletec.Polynom.Common.Values.Table;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.EventLogRecords;
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.ApiClient.Mapping;
using Welletec.Polynom.Wrapper.FullMdm.Behaviors.Collections;
using Welletec.Polynom.Api;
using Welletec.Polynom.Wrapper.FullMdm.Events;
using Welletec.Polynom.Wrapper.FullMdm.Helpers;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Wrapper.FullMdm.Measurements;
using Welletec.Polynom.Wrapper.FullMdm.Query;
using Welletec.Polynom.Wrapper.FullMdm.Query.QueryBuilder;
using Welletec.Polynom.Wrapper.FullMdm.Query.Results;
using Welletec.Polynom.Wrapper.FullMdm.Query.Results.Behaviors;
using Welletec.Polynom.Wrapper.FullMdm.Query.Results.Behaviors.Builders;
using Welletec.Polynom.Wrapper.FullMdm.Query.Results.Builders;
using Welletec.Polynom.Wrapper.FullMdm.Query.Results.Models;
using Welletec.Polynom.Wrapper.FullMdm.Query.Search;
using Welletec.Polynom.Wrapper.FullMdm.Query.Search.Builders;
using Welletec.Polynom.Wrapper.FullMdm.Query.Search.Groups;
using Welletec.Polynom.Wrapper.FullMdm.Versioning;
using Welletec.Polynom.Wrapper.Measurements;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Set;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.Bool;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.Double;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.Int;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.String;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;
using Welletec.Polynom.Wrapper.Security;
using Welletec.Polynom.Wrapper.Security.Extensions;
using Welletec.Polynom.Wrapper.Storage;

namespace Welletec.Polynom.Api.Service.Internal;

internal partial class ObjectManager : ICheckProtectionCallback, IDisposable, IOperationManager, IClientModeControl
{
    /// <summary>
    /// Resolves the candidate classes in two stages: a concrete model class found through the short
    /// class id supplies its implementors, otherwise an interface chosen by objectType supplies
    /// them. Returns whatever GetApiObjectData makes of the registry lookup for objectId within
    /// those classes.
    /// </summary>
    public ApiObjectData? GetApiObjectById(ObjectType objectType, Guid objectId)
    {
        IEnumerable<IRunTimeClass>? runTimeClasses = null;
        // Both steps must succeed, the short-id mapping and the model lookup; if either fails,
        // runTimeClasses stays null and the interface fallback below is used.
        if (ObjectIdMapper.TryGetShortClassId(objectType, out var id) &&
            CoreObjectManager.ModelManager.TryGetClass(id, out var runTimeClass))
            runTimeClasses = runTimeClass.Implementors;

        // Assigns only when the class lookup gave nothing, including when a found class has null
        // Implementors. Any object type not listed falls back to the IAbleToHaveId implementors,
        // the same set used for InterfaceAbleToHaveId.
        runTimeClasses ??= objectType switch
        {
            ObjectType.InterfaceFormulaAppointer => IFormulaAppointerDataProxy.RunTimeInterface().Implementors,
            ObjectType.Contractor => ILocationableObjectDataProxy.RunTimeInterface().Implementors,
            ObjectType.ApiPropertyAppointer => IApplicableApiObjectDataProxy.RunTimeInterface().Implementors,
            ObjectType.InterfaceConceptAppointer => IConceptAppointerDataProxy.RunTimeInterface().Implementors,
            ObjectType.InterfaceDocumentOwner => IDocumentOwnerDataProxy.RunTimeInterface().Implementors,
            ObjectType.InterfaceAbleToHaveUniqueId => IAbleToHaveUniqueIdDataProxy.RunTimeInterface().Implementors,
            ObjectType.InterfaceAbleToHaveId => IAbleToHaveIdDataProxy.RunTimeInterface().Implementors,
            ObjectType.InterfaceContract => IContractDataProxy.RunTimeInterface().Implementors,
            ObjectType.PropertyOwnerGroup => IGroupPropertyOwnerDataProxy.RunTimeInterface().Implementors,
            _ => IAbleToHaveIdDataProxy.RunTimeInterface().Implementors
        };

        // Reached with null only when the chosen Implementors property itself returned null, since
        // the switch has a default arm.
        if (runTimeClasses == null)
            return null;

        return GetApiObjectData(PropertiesModelRegistry.GetAbleToHaveIdObject(objectId, runTimeClasses));
    }

    /// <summary>
    /// Looks up each id separately and drops those that resolve to null. The result keeps input
    /// order, but it can be shorter than objectIds, so positions do not line up with the input. For
    /// example, ids [a, b, c] where b is unknown give two entries, for a and c.
    /// </summary>
    public IReadOnlyList<ApiObjectData> GetApiObjectByIds(ObjectType objectType,
        IReadOnlyList<Guid> objectIds) =>
        [.. objectIds.Select(objectId => GetApiObjectById(objectType, objectId))
            .Where(apiObjectData => apiObjectData != null)];

    /// <summary>
    /// Delegates to the implementation manager.
    /// </summary>
    public void ReleaseData(object data) => _implementationManager.ReleaseData(data);

    /// <summary>
    /// Delegates to the implementation manager, passing requiredMask through unchanged.
    /// </summary>
    public IReadOnlyList<ApiObjectAttribute> GetApiObjectAttributes(ObjectImpl objectImpl, ulong requiredMask) =>
        _implementationManager.GetApiObjectAttributes(objectImpl, requiredMask);

    /// <summary>
    /// Passes this manager into the enumerator together with the scope and its items.
    /// </summary>
    public DirectEnumeratorImpl CreateScopeEnumerator(
        Wrapper.Properties.Extensions.Model.Scopes.IPropertyOwnerScope scope,
        IEnumerable<IPropertyOwner> items) =>
        new PropertyOwnerScopeEnumerator<IPropertyOwner>(scope, items, this);

    /// <summary>
    /// Walks the definition's comparison operations and, under each one, its options. Each value is
    /// converted to the API enum in the context of the definition's CurrentType. With no
    /// operations, the XML describes a definition with an empty operation list.
    /// </summary>
    public string GetApiComparingConditionDefinitionMeta(IComparingConditionDefinition comparingConditionDefinitionMetadata)
    {
        var metadata = comparingConditionDefinitionMetadata.Metadata;
        var definitionMetadata = new ComparingConditionDefinitionMetadata();
        var type = comparingConditionDefinitionMetadata.CurrentType;
        foreach (var comparisonOperation in metadata.ComparisonOperations)
        {
            // The engine operation value is mapped using the definition's current type, so the API
            // operation depends on that type as well as on the value.
            var operationMetadata = new CompareOperationMetadata(comparisonOperation.Value.GetApiCompareOperation(type),
                comparisonOperation.Name);
            definitionMetadata.InnerCompareOperationsMetadata.Add(operationMetadata);
            foreach (var comparisonOption in comparisonOperation.Options)
            {
                var comparisonMetadata = new CompareOptionMetadata(comparisonOption.Value.GetApiCompareOptions(type),
                    comparisonOption.Name);
                operationMetadata.InnerCompareOptionsMetadata.Add(comparisonMetadata);
            }
        }

        return definitionMetadata.ToXml();
    }

    /// <summary>
    /// Works like the comparing-condition variant, but reads the metadata from the given
    /// objectManager's registry by property type and also records the type's name and whether it is
    /// comparable.
    /// </summary>
    public string? GetPropertyDefinitionMetadata(ObjectManager objectManager,
        Welletec.Polynom.Api.PropertyType type)
    {
        // FromPropertyType converts the API property type into the key the full meta information
        // is indexed by.
        var metadata = objectManager.PropertiesModelRegistry.CommonModelRegistry.FullMetaInformation
            .GetMetadata(type.FromPropertyType());
        // The cast goes through ushort, so this relies on the API and data-contract PropertyType
        // enums sharing numeric values for each type.
        var definitionMetadata = new PropertyDefinitionMetadata((PropertyType)(ushort)type, metadata.Name,
            metadata.IsComparable);
        foreach (var comparisonOperation in metadata.ComparisonOperations)
        {
            var operationMetadata = new CompareOperationMetadata(comparisonOperation.Value.GetApiCompareOperation(type),
                comparisonOperation.Name);
            definitionMetadata.InnerCompareOperationsMetadata.Add(operationMetadata);
            foreach (var comparisonOption in comparisonOperation.Options)
            {
                var comparisonMetadata = new CompareOptionMetadata(comparisonOption.Value.GetApiCompareOptions(type),
                    comparisonOption.Name);
                operationMetadata.InnerCompareOptionsMetadata.Add(comparisonMetadata);
            }
        }

        return definitionMetadata.ToXml();
    }

    /// <summary>
    /// Returns null for a null value. Otherwise it brings the value to proxy form, looks up a
    /// measure unit for double values only, classifies the type and converts the payload. The
    /// result carries the type, a hash of the proxy's bytes and the converted value.
    /// </summary>
    public ApiPropValueData? GetApiPropValueData(IPropertyValueCommon propertyValueData,
        Welletec.Polynom.Api.IPropertyDefinition propertyDefinition)
    {
        if (propertyValueData == null)
            return null;
        // Values that are already proxies are used as they are; anything else must be an ownership
        // IPropertyValue, or the cast throws InvalidCastException.
        IPropertyValueProxy propertyValue = propertyValueData as IPropertyValueProxy ?? ((Wrapper.Properties.Extensions.Model.Ownership.IPropertyValue)propertyValueData).ToProxy();
        // Only DoublePropertyValueProxy exposes a unit id; every other value type leaves unitId
        // null and the unit stays null.
        var unitId = (propertyValue as DoublePropertyValueProxy)?.MeasureUnitId;
        IMeasureUnit? unit = null;
        // If the registry object for that id is not an IMeasureUnit, unit stays null and double
        // values are returned in their basic unit.
        if (unitId.HasValue)
            unit = PropertiesModelRegistry.GetObject(unitId.Value) as IMeasureUnit;
        var dataContractPropertyType = GetPropertyType(propertyValue);
        var value = GetValue(dataContractPropertyType, propertyValue, unit, propertyDefinition.WrapperPropertyDefinition);
        // The hash is computed from the proxy's serialized bytes, so two values with equal bytes
        // hash equally whatever object holds them.
        return new ApiPropValueData(dataContractPropertyType,
            ValueHash.Create(propertyValue.ToBytes()), value);
    }

    /// <summary>
    /// Pattern arms are tested top to bottom, so a value implementing several of these interfaces
    /// is classified by the first matching arm. A value matching none throws
    /// ArgumentOutOfRangeException. No arm yields Binary.
    /// </summary>
    public PropertyType GetPropertyType(IAbstractValue propertyValue)
    {
        return propertyValue switch
        {
            IBooleanValue => PropertyType.Boolean,
            IColorValue => PropertyType.Color,
            IDateTimeValue => PropertyType.DateTime,
            IDoubleValue => PropertyType.Double,
            IEnumValue => PropertyType.Enum,
            IEnumBoolValue => PropertyType.EnumBool,
            IEnumDoubleValue => PropertyType.EnumDouble,
            IEnumIntValue => PropertyType.EnumInt,
            IEnumStringValue => PropertyType.EnumString,
            IGuidValue => PropertyType.Guid,
            IIntegerValue => PropertyType.Integer,
            IOpticValue => PropertyType.Optic,
            IRtfValue => PropertyType.Rtf,
            ISetValue => PropertyType.Set,
            IStringValue => PropertyType.String,
            ITableValue => PropertyType.Table,
            IRawValue => PropertyType.Raw,
            _ => throw new ArgumentOutOfRangeException(nameof(propertyValue))
        };
    }

    /// <summary>
    /// Returns a boxed payload whose shape depends on propertyType. Casts assume propertyType came
    /// from GetPropertyType for the same value; a mismatched pair throws InvalidCastException.
    /// Unhandled types return false.
    /// </summary>
    private object? GetValue(PropertyType propertyType, IAbstractValue propertyValue, IMeasureUnit? unit,
        Wrapper.Properties.Extensions.Model.PropertyDefinitions.IPropertyDefinition propertyDefinition)
    {
        switch (propertyType)
        {
            case PropertyType.Double:
            {
                var doubleValue = (IDoubleValue)propertyValue;
                // Each double kind maps to one mode, and every number is converted from the basic
                // unit when a unit is present. For example, with no unit, a Range of 1 to 5
                // becomes Interval with MinValue 1 and MaxValue 5. Tolerance stores the lower and
                // upper tolerance in MinValue and MaxValue. An unlisted kind yields false.
                return doubleValue.Kind switch
                {
                    DoubleValueKind.Simple => new DoubleValueData
                    {
                        Mode = DoubleValueMode.Simple,
                        Value = unit?.ConvertFromBasicUnit(doubleValue.Value) ?? doubleValue.Value
                    },
                    DoubleValueKind.Range => new DoubleValueData
                    {
                        Mode = DoubleValueMode.Interval,
                        MinValue = unit?.ConvertFromBasicUnit(doubleValue.MinValue) ?? doubleValue.MinValue,
                        MaxValue = unit?.ConvertFromBasicUnit(doubleValue.MaxValue) ?? doubleValue.MaxValue
                    },
                    DoubleValueKind.Tolerance => new DoubleValueData
                    {
                        Mode = DoubleValueMode.Tolerance,
                        Value = unit?.ConvertFromBasicUnit(doubleValue.Value) ?? doubleValue.Value,
                        MinValue = unit?.ConvertFromBasicUnit(doubleValue.LowerTolerance) ??
                                   doubleValue.LowerTolerance,
                        MaxValue = unit?.ConvertFromBasicUnit(doubleValue.UpperTolerance) ??
                                   doubleValue.UpperTolerance
                    },
                    DoubleValueKind.NumberInRange => new DoubleValueData
                    {
                        Mode = DoubleValueMode.ToleranceInterval,
                        Value = unit?.ConvertFromBasicUnit(doubleValue.Value) ?? doubleValue.Value,
                        MinValue = unit?.ConvertFromBasicUnit(doubleValue.MinValue) ?? doubleValue.MinValue,
                        MaxValue = unit?.ConvertFromBasicUnit(doubleValue.MaxValue) ?? doubleValue.MaxValue
                    },
                    _ => false
                };
            }
            case PropertyType.String:
                return ((IStringValue)propertyValue).Value;
            case PropertyType.Boolean:
                return ((IBooleanValue)propertyValue).Value;
            case PropertyType.Color:
                return ((IColorValue)propertyValue).Color;
            case PropertyType.Optic:
                // Copies the six optic components one to one into the data contract.
                var opticValue = (IOpticValue)propertyValue;
                return new OpticValueData
                {
                    Ambient = opticValue.Ambient,
                    Diffuse = opticValue.Diffuse,
                    Emission = opticValue.Emission,
                    Shininess = opticValue.Shininess,
                    Specularity = opticValue.Specularity,
                    Transparency = opticValue.Transparency
                };
            case PropertyType.DateTime:
                var dateTimeValue = (IDateTimeValue)propertyValue;
                return new DateTimeValueData
                {
                    Value = dateTimeValue.Value,
                    UseTime = dateTimeValue.UseTime
                };
            case PropertyType.Raw:
                return ((IRawValue)propertyValue).Value;
            case PropertyType.Rtf:
                return ((IRtfValue)propertyValue).Value;
            case PropertyType.Enum:
                // A null enum item yields null rather than an exception.
                return ((IEnumValue)propertyValue).Item?.Value;
            case PropertyType.EnumString:
            {
                // Enum-with-description values are not returned raw. The definition item with the
                // same value and description is found and converted through GetApiObjectData, so
                // propertyDefinition must be the matching enum definition type.
                var enumItem = ((IEnumStringValue)propertyValue).Item;
                var enumStringDefinition = (IEnumStringPropertyDefinition)propertyDefinition;
                return GetApiObjectData(enumStringDefinition.FindItem(enumItem.Value, enumItem.Description));
            }
            case PropertyType.EnumDouble:
            {
                var enumItem = ((IEnumDoubleValue)propertyValue).Item;
                var enumDoubleDefinition = (IEnumDoublePropertyDefinition)propertyDefinition;
                return GetApiObjectData(enumDoubleDefinition.FindItem(enumItem.Value, enumItem.Description));
            }
            case PropertyType.EnumInt:
            {
                var enumItem = ((IEnumIntValue)propertyValue).Item;
                var enumIntDefinition = (IEnumIntPropertyDefinition)propertyDefinition;
                return GetApiObjectData(enumIntDefinition.FindItem(enumItem.Value, enumItem.Description));
            }
            case PropertyType.EnumBool:
            {
                var enumItem = ((IEnumBoolValue)propertyValue).Item;
                var enumBoolItem = (IEnumBoolPropertyDefinition)propertyDefinition;
                return GetApiObjectData(enumBoolItem.FindItem(enumItem.Value, enumItem.Description));
            }
            case PropertyType.Set:
            {
                // Each stored set item is matched to the first definition item with an equal
                // value; First throws InvalidOperationException if a stored value has no
                // definition item. The result follows the definition's Position, not the stored
                // order. For example, stored items B (position 2) and A (position 1) give [A, B].
                var setValue = (ISetValue)propertyValue;
                var setPropertyDefinition = (ISetPropertyDefinition)propertyDefinition;
                return setValue.SetItems.Select(item => setPropertyDefinition.Items
                        .First(definitionItem => definitionItem.Value == item.Value))
                    .OrderBy(item => item.Position)
                    .Select(GetApiObjectData)
                    .ToArray();
            }
            case PropertyType.Integer:
                var integerValue = (IIntegerValue)propertyValue;
                return integerValue.Value;
            // Binary content is read through the raw value interface, as Raw is.
            case PropertyType.Binary:
                return ((IRawValue)propertyValue).Value;
            case PropertyType.Guid:
                return ((IGuidValue)propertyValue).Value;
            // Builds a jagged array: the outer length comes from tableValue.Value.Length and rows
            // are filled in Rows order. Each cell property is turned into a full property by the
            // factory, and its value is converted; a null factory result passes null to
            // GetApiObjectData.
            case PropertyType.Table:
                var tableValue = (ITablePropertyValue)propertyValue;
                var values = new ApiObjectData[tableValue.Value.Length][];
                int i = 0;
                foreach (var tableValueRow in tableValue.Rows)
                {
                    var properties = tableValueRow.Properties;
                    var values1 = new ApiObjectData[properties.Count];
                    values[i] = values1;
                    int j = 0;
                    foreach (var property in properties)
                    {
                        var iProperty = FullMdmFactory.CreateProperty(property);
                        values1[j++] = GetApiObjectData(iProperty?.Value);
                    }

                    i++;
                }

                // Unlike the other branches, tables come back wrapped in their own
                // ApiPropValueData with a hash of the table's bytes. The caller therefore nests
                // one ApiPropValueData inside another.
                return new ApiPropValueData(PropertyType.Table, ValueHash.Create(tableValue.ToBytes()), values);
            default:
                // Types without a branch, such as Rtf's siblings not listed here, return false
                // rather than throwing.
                return false;
        }
    }

    /// <summary>
    /// Produces a two-level map: API identifiers of owners map to inner maps from converted
    /// qualifiers to converted values. Dictionary.Add throws ArgumentException on a repeated key.
    /// That happens if two owners give equal identifiers, or two qualifiers convert to equal keys,
    /// under the converted objects' equality.
    /// </summary>
    public IDictionary<object, object?> ToDictionary(
        IReadOnlyDictionary<IPropertyOwner, IReadOnlyDictionary<IPropertyQualifier, IPropertyValue>> inDictionary)
    {
        var dictionary = new Dictionary<object, object?>();
        foreach (var (owner, parameters) in inDictionary)
        {
            // The owner key is the converted API identifier, not the owner object itself.
            var ownerId = this.ApiObjectIdentifierConverter.CreateApiObjectIdentifier(owner.Identifier);
            var innerDictionary = new Dictionary<object, object?>();
            dictionary.Add(ownerId, innerDictionary);
            foreach (var (key, value)
                     in parameters)
            {
                var qualifier = key;
                var qualifierValue = value;
                var qualifierApiObjectData = GetApiObjectData(qualifier);
                var qualifierValueApiObjectData = GetApiObjectData(qualifierValue);
                innerDictionary.Add(qualifierApiObjectData, qualifierValueApiObjectData);
            }
        }

        return dictionary;
    }

    /// <summary>
    /// ScopeEnumerator maps to the API IPropertyOwnerScope interface; every other object type is
    /// resolved by GetTypeFromObjectTypeInner.
    /// </summary>
    public Type GetTypeFromObjectType(ObjectType objectType)
    {
        return objectType switch
        {
            ObjectType.ScopeEnumerator => typeof(Welletec.Polynom.Api.IPropertyOwnerScope),
            _ => GetTypeFromObjectTypeInner(objectType)
        };
    }
} //ObjectManager
