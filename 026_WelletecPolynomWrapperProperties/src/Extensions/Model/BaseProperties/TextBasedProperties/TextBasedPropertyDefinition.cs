/*
 * Builds search conditions for text-like properties by dispatching on two runtime types: the kind
 * of value being searched for and the kind of property definition it is matched against. The value
 * kind (enum, set, enum-with-string, RTF or plain string) selects which definition class supplies
 * the factory, and the definition kind selects the MakeConditionBy method on it, giving a
 * five-by-five grid of routes. Values of any other kind skip the grid and fall back to the
 * registry's simple condition. The abstract base also adds full-text search to the source options
 * of every derived text property.
 */
using System;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Common.Values.EnumValue;
using Welletec.Polynom.Common.Values.EnumWithDescription.String;
using Welletec.Polynom.Common.Values.SetValue;
using Welletec.Polynom.Common.Values.String;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Enum;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Set;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.String;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TextBasedProperties;

/// <summary>
/// Base for text-based property definitions; it narrows Data and extends the available source
/// options, while the condition dispatch is static.
/// </summary>
public abstract class TextBasedPropertyDefinition : PropertyDefinition, ITextBasedPropertyDefinition
{
    protected TextBasedPropertyDefinition(ITextBasedPropertyDefinitionData data,
        IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager) :
        base(data, registry, subscriptionsManager)
    {
    }

    /// <summary>
    /// Casts base.Data to the text-based data interface; the constructor only accepts
    /// ITextBasedPropertyDefinitionData, so the cast matches what was passed in.
    /// </summary>
    public ITextBasedPropertyDefinitionData Data => (ITextBasedPropertyDefinitionData) base.Data;

    /// <summary>
    /// Bitwise OR keeps every option the base reports and adds FullTextSearch; if the base already
    /// includes it the result is unchanged.
    /// </summary>
    public override ContractPropertySourceOptions AvailableConceptPropertySourceOptions => 
        base.AvailableConceptPropertySourceOptions | 
        ContractPropertySourceOptions.FullTextSearch;

    /// <summary>
    /// Static, so a condition can be built from a definition and a value without an instance. Every
    /// route gets the same storage type, target qualifier and registry plus the typed operation and
    /// options; only the value's type and the definition's interface vary between calls.
    /// </summary>
    public static ICustomCondition MakeConditionBy(CoreObjectStorageType coreObjectStorageType,
        IPropertyDefinition propertyDefinition,
        ISearchConditionTargetQualifier searchConditionTargetQualifier,
        int operation,
        int options,
        IPropertyValueCommon propertyValue,
        IPropertiesModelRegistry registry)
    {
        // The int-to-enum casts do not validate the numbers, so an undefined operation or option
        // is handed on as-is to the typed factories; the fallback branch below uses the original
        // ints instead.
        var o = (TextBasedComparisonOperation) operation;
        var opt = (TextBasedComparisonOptions) options;

        // Cases are tested top to bottom, so if a value implements more than one of these
        // interfaces the first listed case wins; reordering them can change which factory class
        // handles it. A null value matches no type pattern and lands in the default branch.
        switch (propertyValue)
        {
            // Enum values route to EnumPropertyDefinition's factories.
            case IEnumValue enumVal:
            {
                // Each inner switch tests definitions in the same order: string, enum, set,
                // enum-string, RTF. For example, an enum value searched against an
                // IEnumStringPropertyDefinition goes to
                // EnumPropertyDefinition.MakeConditionByEnumString.
                switch (propertyDefinition)
                {
                    case IStringPropertyDefinition sPd:
                        return EnumPropertyDefinition.MakeConditionByString(coreObjectStorageType, sPd, 
                            searchConditionTargetQualifier,
                            o, opt, enumVal, registry);
                    case IEnumPropertyDefinition ePd:
                        return EnumPropertyDefinition.MakeConditionByEnum(coreObjectStorageType, ePd, 
                            searchConditionTargetQualifier, 
                            o, opt, enumVal, registry);
                    case ISetPropertyDefinition seD:
                        return EnumPropertyDefinition.MakeConditionBySet(coreObjectStorageType, seD, 
                            searchConditionTargetQualifier,
                            o, opt, enumVal, registry);
                    case IEnumStringPropertyDefinition esD:
                        return EnumPropertyDefinition.MakeConditionByEnumString(coreObjectStorageType, esD, 
                            searchConditionTargetQualifier, 
                            o, opt, enumVal, registry);
                    case IRtfPropertyDefinition rtfD:
                        return EnumPropertyDefinition.MakeConditionByRtf(coreObjectStorageType, rtfD,
                            searchConditionTargetQualifier,
                            o, opt, enumVal, registry);
                    // A definition implementing none of the five text interfaces, or a null
                    // definition, ends here with an exception rather than a simple condition;
                    // every inner switch below behaves the same way.
                    default:
                        throw new ArgumentOutOfRangeException(nameof(propertyDefinition));
                }
            }
            // Set values route to SetPropertyDefinition, with the method again chosen by the
            // definition kind.
            case ISetValue setVal:
            {
                switch (propertyDefinition)
                {
                    case IStringPropertyDefinition sPd:
                        return SetPropertyDefinition.MakeConditionByString(coreObjectStorageType, sPd,
                            searchConditionTargetQualifier, 
                            o, opt, setVal, registry);
                    case IEnumPropertyDefinition ePd:
                        return SetPropertyDefinition.MakeConditionByEnum(coreObjectStorageType, ePd, 
                            searchConditionTargetQualifier,
                            o, opt, setVal, registry);
                    case ISetPropertyDefinition seD:
                        return SetPropertyDefinition.MakeConditionBySet(coreObjectStorageType, seD, 
                            searchConditionTargetQualifier,
                            o, opt, setVal, registry);
                    case IEnumStringPropertyDefinition esD:
                        return SetPropertyDefinition.MakeConditionByEnumString(coreObjectStorageType, esD,
                            searchConditionTargetQualifier,
                            o, opt, setVal, registry);
                    case IRtfPropertyDefinition rtfD:
                        return SetPropertyDefinition.MakeConditionByRtf(coreObjectStorageType, rtfD,
                            searchConditionTargetQualifier,
                            o, opt, setVal, registry);
                    default:
                        throw new ArgumentOutOfRangeException(nameof(propertyDefinition));
                }
            }

            // Enum-with-string values route to EnumStringPropertyDefinition's factories.
            case IEnumStringValue enumStringV:
            {
                switch (propertyDefinition)
                {
                    case IStringPropertyDefinition sPd:
                        return EnumStringPropertyDefinition.MakeConditionByString(coreObjectStorageType, sPd,
                            searchConditionTargetQualifier, 
                            o, opt, enumStringV, registry);
                    case IEnumPropertyDefinition ePd:
                        return EnumStringPropertyDefinition.MakeConditionByEnum(coreObjectStorageType, ePd,
                            searchConditionTargetQualifier,
                            o, opt, enumStringV, registry);
                    case ISetPropertyDefinition seD:
                        return EnumStringPropertyDefinition.MakeConditionBySet(coreObjectStorageType, seD,
                            searchConditionTargetQualifier,
                            o, opt, enumStringV, registry);
                    case IEnumStringPropertyDefinition esD:
                        return EnumStringPropertyDefinition.MakeConditionByEnumString(coreObjectStorageType, esD,
                            searchConditionTargetQualifier,
                            o, opt, enumStringV, registry);
                    case IRtfPropertyDefinition rtfD:
                        return EnumStringPropertyDefinition.MakeConditionByRtf(coreObjectStorageType, rtfD,
                            searchConditionTargetQualifier,
                            o, opt, enumStringV, registry);
                    default:
                        throw new ArgumentOutOfRangeException(nameof(propertyDefinition));
                }
            }
            // RTF values route to RtfPropertyDefinition's factories.
            case IRtfValue rtfVal:
            {
                switch (propertyDefinition)
                {
                    case IStringPropertyDefinition sPd:
                        return RtfPropertyDefinition.MakeConditionByString(coreObjectStorageType, sPd, 
                            searchConditionTargetQualifier, o,
                            opt, rtfVal, registry);
                    case IEnumPropertyDefinition ePd:
                        return RtfPropertyDefinition.MakeConditionByEnum(coreObjectStorageType, ePd,
                            searchConditionTargetQualifier,
                            o, opt, rtfVal, registry);
                    case ISetPropertyDefinition seD:
                        return RtfPropertyDefinition.MakeConditionBySet(coreObjectStorageType, seD, searchConditionTargetQualifier,
                            o, opt, rtfVal, registry);
                    case IEnumStringPropertyDefinition esD:
                        return RtfPropertyDefinition.MakeConditionByEnumString(coreObjectStorageType, esD, 
                            searchConditionTargetQualifier, o, opt, rtfVal, registry);
                    case IRtfPropertyDefinition rtfD:
                        return RtfPropertyDefinition.MakeConditionByRtf(coreObjectStorageType, rtfD,
                            searchConditionTargetQualifier,
                            o, opt, rtfVal, registry);
                    default:
                        throw new ArgumentOutOfRangeException(nameof(propertyDefinition));
                }
            }
            // Plain string values are tested after the other four value kinds; for example, a
            // string value matched against an ISetPropertyDefinition yields
            // StringPropertyDefinition.MakeConditionBySet.
            case IStringValue sVal:
            {
                switch (propertyDefinition)
                {
                    case IStringPropertyDefinition sPd:
                        return StringPropertyDefinition.MakeConditionByString(coreObjectStorageType, sPd, 
                            searchConditionTargetQualifier, o,
                            opt, sVal, registry);
                    case IEnumPropertyDefinition ePd:
                        return StringPropertyDefinition.MakeConditionByEnum(coreObjectStorageType, ePd, 
                            searchConditionTargetQualifier, o,
                            opt, sVal, registry);
                    case ISetPropertyDefinition seD:
                        return StringPropertyDefinition.MakeConditionBySet(coreObjectStorageType, seD, 
                            searchConditionTargetQualifier, 
                            o, opt, sVal, registry);
                    case IEnumStringPropertyDefinition esD:
                        return StringPropertyDefinition.MakeConditionByEnumString(coreObjectStorageType, esD, 
                            searchConditionTargetQualifier, o,
                            opt, sVal, registry);
                    case IRtfPropertyDefinition rtfD:
                        return StringPropertyDefinition.MakeConditionByRtf(coreObjectStorageType, rtfD, 
                            searchConditionTargetQualifier, o, 
                            opt, sVal, registry);
                    default:
                        throw new ArgumentOutOfRangeException(nameof(propertyDefinition));
                }
            }
            // Any other value type, including null, is not treated as text: the search package
            // registry builds a generic condition from the raw operation and options. The
            // definition's type is not checked on this path, so no exception is thrown here for an
            // unknown definition.
            default:
            {
                return registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType,
                    propertyDefinition, searchConditionTargetQualifier, operation, options, propertyValue);
            }
        }
    }
}
