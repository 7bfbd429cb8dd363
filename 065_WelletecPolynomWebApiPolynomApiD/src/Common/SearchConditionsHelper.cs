/*
 * Turns a search request's conditions into condition objects from the polynom API and narrows a
 * search area with them. GetSearchResult walks each enabled top-level condition inside a
 * repository transaction. ProcessConditions passes each one to a builder chosen by which of its
 * parts is set, and the builders resolve definitions through the session and build value data from
 * the AblePropertyValues bag, matched by ObjectId. GetSearchResult stores the file service in a
 * thread-static field, and only the image branch of CreateSimpleCondition reads it, so a direct
 * call gets whatever the last GetSearchResult on that thread set. Failed lookups raise
 * DataNotFoundException or BadRequestException, but the Single lookups into the value bag throw
 * InvalidOperationException on no match or on duplicates.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data.PropertyContainer;
using Welletec.Polynom.Web.Api.Data.Search;
using Welletec.Polynom.Web.Api.Data.ValueData;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Extensions;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository;
using Welletec.Polynom.Web.Exceptions;
using Welletec.Polynom.Web.Localization.Resources;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using SimpleCondition = Welletec.Polynom.Web.Api.Data.Search.SimpleCondition;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Common
{
    /// <summary>
    /// All members are static, and the thread-static file service is the only state they share.
    /// </summary>
    public static class SearchConditionsHelper
    {
        /// <summary>
        /// Holds the file service passed to the latest GetSearchResult call, because image
        /// conditions read it deep inside CreateSimpleCondition. As a thread-static field it is
        /// overwritten by every call on the same thread, including calls that pass null.
        /// </summary>
        [ThreadStatic]
        private static IFileManagerService? _fileManagerService = null;

        /// <summary>
        /// Combines the conditions built from the enabled top-level entries into one complex
        /// condition and intersects it with searchArea. An IntersectionType of true selects And;
        /// false or a null request selects Or. With a null request the condition list stays empty,
        /// and that empty Or condition is still intersected with the area.
        /// </summary>
        public static IPropertyOwnerScope GetSearchResult(ISession session, IPropertyOwnerScope searchArea, ComplexCondition? requestCondition, AblePropertyValues? values, IFileManagerService? fileManagerService = null)
        {
            // Assigned before any branching, so a call that passes no service also clears a
            // service left by an earlier call on this thread.
            _fileManagerService = fileManagerService;
            var conditions = new List<ICondition>();

            if (requestCondition != null)
            {
                // Only the building of conditions runs inside the transaction; the final
                // CreateComplexCondition and Intersect run after it has finished.
                Repository.Repository.Transaction(session, () =>
                {
                    foreach (var i in requestCondition.Conditions.Where(condition => condition.Enabled))
                    {
                        // A null values bag becomes an empty bag, so any condition whose builder
                        // looks a value up then fails in its Single or SingleOrDefault lookup.
                        // Element compatibility conditions, and operations that need no value,
                        // still succeed.
                        ProcessConditions(session, conditions, values ?? new AblePropertyValues(), i);
                    }
                });
            }

            // Each element of conditions is a simple, complex or compatibility condition built by
            // ProcessConditions, in the request's order.
            return session.Objects.CreateComplexCondition(requestCondition?.IntersectionType == true ? IntersectionType.And : IntersectionType.Or, conditions).Intersect(searchArea);
        }

        /// <summary>
        /// Adds at most one condition per call. The first non-null part wins, in this order:
        /// simple, complex, property-value compatibility, element compatibility. A null condition,
        /// or one with none of these parts, adds nothing. Enabled is filtered by the caller, not
        /// here.
        /// </summary>
        public static void ProcessConditions(ISession session, List<ICondition> conditions, AblePropertyValues values, Condition condition)
        {
            if (condition?.SimpleCondition != null)
            {
                conditions.Add(CreateSimpleCondition(session, condition.SimpleCondition, values));
            }
            else if (condition?.ComplexCondition != null)
            {
                // Every nested entry is combined with And, and only its SimpleCondition part is
                // used. Its own Enabled flag and any other parts are not read.
                var simpleConditions = new List<ISimpleCondition>();
                foreach (var pCondition in condition.ComplexCondition.Conditions)
                {
                    // An entry without a simple condition is passed as a fresh SimpleCondition.
                    // That default object then goes through the same property-definition and
                    // operation checks as any other.
                    simpleConditions.Add(CreateSimpleCondition(session, pCondition.SimpleCondition ?? new SimpleCondition(), values));
                }

                conditions.Add(session.Objects.CreateComplexCondition(IntersectionType.And, simpleConditions));
            }
            else if (condition?.CompatibilityConditionForPropValue != null)
            {
                conditions.Add(CreatePropValueCompatibilityCondition(session, condition.CompatibilityConditionForPropValue, values));
            }
            else if (condition?.CompatibilityConditionForElement != null)
            {
                conditions.Add(CreateElementCompatibilityCondition(session, condition.CompatibilityConditionForElement));
            }
        }

        /// <summary>
        /// Builds a compatibility condition on a link definition end and fills in each comparing
        /// condition the API creates for it. The loop runs over the API's list, so every API
        /// comparing condition needs a request entry with the same definition ObjectId, or
        /// DataNotFoundException is thrown. Request entries with no API counterpart are ignored.
        /// onlySaveCondition reaches only the double branch.
        /// </summary>
        public static ICompatibilityConditionForPropValue CreatePropValueCompatibilityCondition(ISession session, Web.Api.Data.Search.CompatibilityConditionForPropValue compatibilityCondition, AblePropertyValues values, bool onlySaveCondition = false)
        {
            var apiLinkDefinitionEnd = session.Objects.Get<ILinkDefinitionEnd>(compatibilityCondition.LinkDefinitionEnd.ObjectId.CreateIdentifier(compatibilityCondition.LinkDefinitionEnd.TypeId));

            if (apiLinkDefinitionEnd == null)
            {
                throw DataNotFoundException.LinkDefinitionEnd();
            }

            var apiCompatibilityCondition = session.Objects.CreateCompatibilityCondition(apiLinkDefinitionEnd);

            apiCompatibilityCondition.Enabled = true;

            foreach (var apiComparingCondition in apiCompatibilityCondition.ComparingConditions)
            {
                // If the request repeats a definition id, the first entry is used.
                var comparingCondition = compatibilityCondition.ComparingConditions.FirstOrDefault(x => x.ComparingConditionDefinition.ObjectId == apiComparingCondition.ComparingConditionDefinition.ObjectId);

                if (comparingCondition == null)
                {
                    throw DataNotFoundException.ComparingCondition();
                }

                // A disabled entry turns off its API counterpart and skips the value lookup, so it
                // needs no PropertyValue.
                if (!comparingCondition.IsEnabled)
                {
                    apiComparingCondition.IsEnabled = false;
                    continue;
                }

                // An enabled entry must reference a value, otherwise BadRequestException.
                if (comparingCondition.PropertyValue == null)
                {
                    throw new BadRequestException(ErrorStrings.Required);
                }

                // This id is the key into the typed value list that matches the definition's type.
                // Single throws InvalidOperationException if that list holds no entry or several
                // entries with it.
                var propertyValueId = comparingCondition.PropertyValue.ObjectId;
                var apiPropertyDefinition = apiComparingCondition.GetPropertyDefinition();
                IPropertyValueData? propertyValueData;

                // Fewer types are handled here than in CreateSimpleCondition. Boolean, color,
                // optic, date-time, image, binary, GUID and enum-bool definitions fall to the
                // default case and throw.
                switch (apiPropertyDefinition)
                {
                    case IStringPropertyDefinition apiStringPropertyDefinition:
                        var stringPropertyData = values.StringProperties.Single(x => x.ObjectId == propertyValueId);
                        propertyValueData = apiStringPropertyDefinition.CreateStringPropertyValueData(stringPropertyData.Value);
                        break;
                    case IDoublePropertyDefinition apiDoublePropertyDefinition:
                        var doublePropertyData = values.DoubleProperties.Single(x => x.ObjectId == propertyValueId);
                        IMeasureUnit? measureUnit = null;
                        {
                            // The unit is resolved with the unit reference's own TypeId. Without a
                            // unit reference, null is passed on.
                            var apiMeasureUnit = doublePropertyData?.MeasureUnit;
                            if (apiMeasureUnit != null)
                            {
                                measureUnit = session.Objects.Get<IMeasureUnit>(ApiObjectIdentifier.Create(apiMeasureUnit.ObjectId, (int)apiMeasureUnit.TypeId));
                            }
                        }

                        propertyValueData = AblePropertyHelper.CreateDoublePropertyValueData(apiDoublePropertyDefinition, doublePropertyData, measureUnit, onlySaveCondition);
                        break;
                    case IRtfPropertyDefinition apiRtfPropertyDefinition:
                        var rtfPropertyData = values.RtfProperties.Single(x => x.ObjectId == propertyValueId);
                        propertyValueData = apiRtfPropertyDefinition.CreateRtfPropertyValueData(rtfPropertyData.Value);
                        break;
                    case IIntegerPropertyDefinition apiIntegerPropertyDefinition:
                        var integerPropertyData = values.IntegerProperties.Single(x => x.ObjectId == propertyValueId);
                        // Value is nullable; reading .Value of a null integer throws
                        // InvalidOperationException.
                        propertyValueData = apiIntegerPropertyDefinition.CreateIntegerPropertyValueData(integerPropertyData.Value!.Value);
                        break;
                    case IEnumPropertyDefinition apiEnumPropertyDefinition:
                        var enumPropertyData = values.EnumProperties.Single(x => x.ObjectId == propertyValueId);
                        propertyValueData = apiEnumPropertyDefinition.CreateEnumPropertyValueData(enumPropertyData.Value);
                        break;
                    case ISetPropertyDefinition apiSetPropertyDefinition:
                        var setPropertyData = values.SetProperties.Single(x => x.ObjectId == propertyValueId);
                        // Copying into a HashSet collapses repeated strings, for example [a, a, b]
                        // becomes {a, b}.
                        ISet<string> set = new HashSet<string>();
                        foreach (var val in setPropertyData.Values)
                        {
                            set.Add(val);
                        }
                        propertyValueData = apiSetPropertyDefinition.CreateSetPropertyValueData(set);
                        break;
                    case IEnumDoublePropertyDefinition apiEnumPropertyDefinition:
                        var enumDoublePropertyData = values.EnumDoubleProperties.Single(x => x.ObjectId == propertyValueId);
                        // The number matches within 1e-6 and the description must match exactly. A
                        // request of 2.5000004 matches an item 2.5 with the same description,
                        // since the difference 4e-7 is below the tolerance. Single throws if no
                        // item or several items match.
                        var itemEnumDouble = apiEnumPropertyDefinition.Items.Single(item =>
                            Math.Abs(item.Value - enumDoublePropertyData.Value.Value) < 0.000_001 && item.Description == enumDoublePropertyData.Value.Description);
                        propertyValueData = apiEnumPropertyDefinition.CreateEnumDoublePropertyValueData(itemEnumDouble);
                        break;

                    case IEnumIntPropertyDefinition apiEnumPropertyDefinition:
                        var enumIntPropertyData = values.EnumIntProperties.Single(x => x.ObjectId == propertyValueId);
                        // Both value and description must match exactly, and exactly one item may
                        // match.
                        var itemEnumInt = apiEnumPropertyDefinition.Items.Single(item =>
                            item.Value == enumIntPropertyData.Value.Value && item.Description == enumIntPropertyData.Value.Description);
                        propertyValueData = apiEnumPropertyDefinition.CreateEnumIntPropertyValueData(itemEnumInt);
                        break;

                    case IEnumStringPropertyDefinition apiEnumPropertyDefinition:
                        var enumStringPropertyData = values.EnumStringProperties.Single(x => x.ObjectId == propertyValueId);
                        var itemEnumString = apiEnumPropertyDefinition.Items.Single(item =>
                            item.Value == enumStringPropertyData.Value.Value && item.Description == enumStringPropertyData.Value.Description);
                        propertyValueData = apiEnumPropertyDefinition.CreateEnumStringPropertyValueData(itemEnumString);
                        break;
                    default:
                        throw BadRequestException.IncorrectPropertyDefinitionType();
                }

                // Every case either assigns propertyValueData or throws; assignment is skipped
                // only if a factory returned null.
                if (propertyValueData != null)
                {
                    apiComparingCondition.AssignPropertyValue(propertyValueData);
                }
            }

            return apiCompatibilityCondition;
        }

        /// <summary>
        /// The comparing condition definitions of the end's link definition: the compatible elements are found by all of
        /// them (as a new compatibility condition enables all); null when there is no such end.
        /// </summary>
        public static List<Data.Base.IdentifiableObject> AllComparingConditionDefinitions(ISession session, int linkDefinitionEndId) =>
            session.Objects.Get<ILinkDefinitionEnd>(linkDefinitionEndId.CreateIdentifier(Data.Base.IdentifiableObjectType.LinkDefinitionEnd))?.Definition
                .ComparingConditionDefinitions.Select(d => new Data.Base.IdentifiableObject { ObjectId = d.ObjectId, TypeId = Data.Base.IdentifiableObjectType.ComparingConditionDefinition }).ToList();

        /// <summary>
        /// Builds a compatibility condition bound to one element. Only the comparing-condition
        /// definitions listed as enabled in the request are switched on, and at least one of them
        /// must be.
        /// </summary>
        public static ICompatibilityConditionForElement CreateElementCompatibilityCondition(ISession session, Web.Api.Data.Search.CompatibilityConditionForElement compatibilityCondition)
        {
            var apiLinkDefinitionEnd = session.Objects.Get<ILinkDefinitionEnd>(compatibilityCondition.LinkDefinitionEnd.ObjectId.CreateIdentifier(compatibilityCondition.LinkDefinitionEnd.TypeId));
            if (apiLinkDefinitionEnd == null)
            {
                throw DataNotFoundException.LinkDefinitionEnd();
            }

            // The element id is always resolved with the Element object type, whatever
            // kind the request refers to.
            var apiElement = session.Objects.Get<IElement>(compatibilityCondition.ElementId.CreateIdentifier(Data.Base.IdentifiableObjectType.Element));
            if (apiElement == null)
            {
                throw DataNotFoundException.Element();
            }

            // The API creates the comparing conditions for this end and element; the loop below
            // then sets each one's IsEnabled from the request.
            var apiCompatibilityCondition = session.Objects.CreateCompatibilityCondition(apiLinkDefinitionEnd, apiElement);

            apiCompatibilityCondition.Enabled = true;

            // Becomes false once any comparing condition is enabled from the request. If it is
            // still true after the loop, nothing was enabled and the method throws.
            var singleEnabled = true;
            foreach (var apiComparingCondition in apiCompatibilityCondition.ComparingConditions)
            {
                // SingleOrDefault throws InvalidOperationException if the request lists the same
                // definition id twice. Listed ids with no API counterpart are ignored.
                if (compatibilityCondition.EnabledComparingConditionDefinitions.SingleOrDefault(x => x.ObjectId == apiComparingCondition.ComparingConditionDefinition.ObjectId) != null)
                {
                    apiComparingCondition.IsEnabled = true;
                    singleEnabled = false;
                }
                else if (apiComparingCondition.IsMandatory)
                {
                    // A mandatory comparing condition that is absent from the request's enabled
                    // list fails the whole call.
                    throw new DataNotFoundException($"Сравнительное условие с ComparingConditionDefinitionId={apiComparingCondition.ComparingConditionDefinition.ObjectId} должно быть включено");
                }
                else
                {
                    // Optional conditions that are not listed are switched off explicitly rather
                    // than left in their default state.
                    apiComparingCondition.IsEnabled = false;
                }
            }

            // Example with optional conditions A and B: if the request enables neither, this
            // throws; if it enables B, then B is on, A is off and the condition is returned.
            if (singleEnabled)
            {
                throw new DataNotFoundException("Не выбрано ни одно из условий совместимости");
            }

            return apiCompatibilityCondition;
        }

        /// <summary>
        /// Resolves the property definition either directly or through a target qualifier, then
        /// checks the operation against that definition's metadata. It builds value data unless the
        /// operation needs no operand, and creates the API condition with or without the qualifier.
        /// It is used both for top-level simple conditions and for nested ones.
        /// </summary>
        public static ISimpleCondition CreateSimpleCondition(ISession session, SimpleCondition simpleCondition, AblePropertyValues values, bool onlySaveCondition = false)
        {
            IPropertyDefinition apiPropertyDefinition;
            ISearchConditionTargetQualifier? apiSearchConditionTargetQualifier;
            // When both a direct definition and a qualifier are present, the direct definition
            // wins and the qualifier is ignored.
            if (simpleCondition.PropertyDefinition != null)
            {
                apiPropertyDefinition = session.Objects.Get<IPropertyDefinition>(simpleCondition.PropertyDefinition.ObjectId.CreateIdentifier(simpleCondition.PropertyDefinition.TypeId));
                apiSearchConditionTargetQualifier = null;
            }
            else if (simpleCondition.SearchConditionTargetQualifier != null)
            {
                apiSearchConditionTargetQualifier = session.Objects.Get<ISearchConditionTargetQualifier>(simpleCondition.SearchConditionTargetQualifier.ObjectId.CreateIdentifier(simpleCondition.SearchConditionTargetQualifier.TypeId));
                // A contract property source supplies its definition directly, and a nested
                // wrapper supplies it through NestedItem. Any other result, including a failed
                // lookup that returns null, ends in DataNotFoundException.
                if (apiSearchConditionTargetQualifier is IContractPropertySource apiSource)
                {
                    apiPropertyDefinition = apiSource.GetPropertyDefinition();
                }
                else if (apiSearchConditionTargetQualifier is INestedContractPropertySourceWrapper apiSourceWrapper)
                {
                    apiPropertyDefinition = apiSourceWrapper.NestedItem.GetPropertyDefinition();
                }
                else
                {
                    throw DataNotFoundException.PropertySource();
                }
            }
            else
            {
                throw new BadRequestException(ErrorStrings.PropertyDefinitionIdentifierEmpty);
            }

            IPropertyValueData? propertyValueData = null;

            // An operation the definition does not support gives BadRequestException. An operation
            // listed more than once in the metadata makes SingleOrDefault throw
            // InvalidOperationException.
            var metadata = apiPropertyDefinition.GetMetadata().CompareOperationsMetadata.SingleOrDefault(x => x.Operation == simpleCondition.Operation);
            if (metadata == null)
            {
                throw BadRequestException.InvalidComparingOperation();
            }

            // For operations flagged IsNullValue no operand is needed, so simpleCondition.Value is
            // never read and propertyValueData stays null.
            if (!metadata.IsNullValue)
            {
                switch (apiPropertyDefinition)
                {
                    case IStringPropertyDefinition apiStringPropertyDefinition:
                        // Each case finds the operand by simpleCondition.Value.ObjectId in the
                        // typed list that matches the definition. Single throws
                        // InvalidOperationException on zero or several matches.
                        var stringPropertyData = values.StringProperties.Single(x => x.ObjectId == simpleCondition.Value.ObjectId);
                        propertyValueData = apiStringPropertyDefinition.CreateStringPropertyValueData(stringPropertyData.Value);
                        break;
                    case IDoublePropertyDefinition apiDoublePropertyDefinition:
                        var doublePropertyData = values.DoubleProperties.Single(x => x.ObjectId == simpleCondition.Value.ObjectId);
                        IMeasureUnit? measureUnit = null;
                        if (doublePropertyData.MeasureUnit != null)
                        {
                            // Here the unit id is always paired with the MeasureUnit object type,
                            // whereas the compatibility builder uses the reference's own TypeId.
                            measureUnit = session.Objects.Get<IMeasureUnit>(doublePropertyData.MeasureUnit.ObjectId.CreateIdentifier(Data.Base.IdentifiableObjectType.MeasureUnit));
                        }

                        propertyValueData = AblePropertyHelper.CreateDoublePropertyValueData(apiDoublePropertyDefinition, doublePropertyData, measureUnit, onlySaveCondition);
                        break;
                    case IBooleanPropertyDefinition apiBooleanPropertyDefinition:
                        var booleanPropertyData = values.BooleanProperties.Single(x => x.ObjectId == simpleCondition.Value.ObjectId);
                        propertyValueData = apiBooleanPropertyDefinition.CreateBooleanPropertyValueData(booleanPropertyData.Value);
                        break;
                    case IColorPropertyDefinition apiColorPropertyDefinition:
                        var colorPropertyData = values.ColorProperties.Single(x => x.ObjectId == simpleCondition.Value.ObjectId);
                        // Color.FromArgb throws ArgumentException if any converted channel falls
                        // outside 0 to 255.
                        propertyValueData = apiColorPropertyDefinition.CreateColorPropertyValueData(Color.FromArgb(Convert.ToInt32(colorPropertyData.A), Convert.ToInt32(colorPropertyData.R), Convert.ToInt32(colorPropertyData.G), Convert.ToInt32(colorPropertyData.B)));
                        break;
                    case IOpticPropertyDefinition apiOpticPropertyDefinition:
                        var opticPropertyData = values.OpticProperties.Single(x => x.ObjectId == simpleCondition.Value.ObjectId);
                        propertyValueData = apiOpticPropertyDefinition.CreateOpticPropertyValueData(
                            opticPropertyData.Ambient,
                            opticPropertyData.Diffuse,
                            opticPropertyData.Emission,
                            opticPropertyData.Shininess,
                            opticPropertyData.Specularity,
                            opticPropertyData.Transparency);
                        break;
                    case IDateTimePropertyDefinition apiDateTimePropertyDefinition:
                        var dateTimePropertyData = values.DateTimeProperties.Single(x => x.ObjectId == simpleCondition.Value.ObjectId);
                        propertyValueData = apiDateTimePropertyDefinition.CreateDateTimePropertyValueData(dateTimePropertyData.Value, dateTimePropertyData.UseTime);
                        break;
                    case IImagePropertyDefinition apiImagePropertyDefinition:
                        var imagePropertyData = values.ImageProperties.Single(x => x.ObjectId == simpleCondition.Value.ObjectId);
                        // The service is the thread-static one set by GetSearchResult. A thread
                        // where it was never set, or was set to null, gets AppException.
                        if (_fileManagerService == null)
                        {
                            throw new AppException("Сервис временных файлов не доступен");
                        }

                        // .Result blocks the thread until the file has been fetched, and a failure
                        // surfaces wrapped in AggregateException.
                        var dataBytes = _fileManagerService.GetAsync(imagePropertyData.Value).Result;
                        propertyValueData = apiImagePropertyDefinition.CreateImagePropertyValueData(dataBytes);
                        break;
                    case IRtfPropertyDefinition apiRtfPropertyDefinition:
                        var rtfPropertyData = values.RtfProperties.Single(x => x.ObjectId == simpleCondition.Value.ObjectId);
                        propertyValueData = apiRtfPropertyDefinition.CreateRtfPropertyValueData(rtfPropertyData.Value);
                        break;
                    case IIntegerPropertyDefinition apiIntegerPropertyDefinition:
                        var integerPropertyData = values.IntegerProperties.Single(x => x.ObjectId == simpleCondition.Value.ObjectId);
                        // Casting a null int? to int throws InvalidOperationException.
                        propertyValueData = apiIntegerPropertyDefinition.CreateIntegerPropertyValueData((int)integerPropertyData.Value!);
                        break;
                    case IBinaryPropertyDefinition apiBinaryPropertyDefinition:
                        // No binary value is read from the request; the value data is always built
                        // from null.
                        propertyValueData = apiBinaryPropertyDefinition.CreateBinaryPropertyValueData(null);
                        break;
                    case IGuidPropertyDefinition apiGuidPropertyDefinition:
                        var guidPropertyData = values.GuidProperties.Single(x => x.ObjectId == simpleCondition.Value.ObjectId);
                        // When only saving the condition, a missing GUID leaves propertyValueData
                        // null instead of failing. Otherwise the cast below throws
                        // InvalidOperationException on null.
                        if (onlySaveCondition && guidPropertyData.Value == null)
                        {
                            break;
                        }

                        propertyValueData = apiGuidPropertyDefinition.CreateGuidPropertyValueData((Guid)guidPropertyData.Value!);
                        break;
                    case IEnumPropertyDefinition apiEnumPropertyDefinition:
                        var enumPropertyData = values.EnumProperties.Single(x => x.ObjectId == simpleCondition.Value.ObjectId);
                        propertyValueData = apiEnumPropertyDefinition.CreateEnumPropertyValueData(enumPropertyData.Value);
                        break;
                    case ISetPropertyDefinition apiSetPropertyDefinition:
                        var setPropertyData = values.SetProperties.Single(x => x.ObjectId == simpleCondition.Value.ObjectId);
                        // This is the same de-duplicating copy used by the compatibility builder.
                        ISet<string> set = new HashSet<string>();
                        foreach (var val in setPropertyData.Values)
                        {
                            set.Add(val);
                        }

                        propertyValueData = apiSetPropertyDefinition.CreateSetPropertyValueData(set);
                        break;
                    case IEnumBoolPropertyDefinition apiEnumPropertyDefinition:
                        // The enum cases use SingleOrDefault with explicit checks, so a missing
                        // value reference gives BadRequestException naming the definition. A
                        // duplicated id still throws InvalidOperationException.
                        var enumBoolPropertyData = values.EnumBoolProperties.SingleOrDefault(x => x.ObjectId == simpleCondition.Value.ObjectId);
                        if (enumBoolPropertyData == null)
                        {
                            throw BadRequestException.InvalidValueReference(apiEnumPropertyDefinition.Name);
                        }

                        // The item must match both the requested value and its description; a
                        // value with a different description is rejected as a wrong value.
                        var itemEnumBool = apiEnumPropertyDefinition.Items.SingleOrDefault(item => item.Value == enumBoolPropertyData.Value.Value && item.Description == enumBoolPropertyData.Value.Description);
                        if (itemEnumBool == null)
                        {
                            throw BadRequestException.WrongValue(apiEnumPropertyDefinition.Name);
                        }

                        propertyValueData = apiEnumPropertyDefinition.CreateEnumBoolPropertyValueData(itemEnumBool);
                        break;
                    case IEnumDoublePropertyDefinition apiEnumPropertyDefinition:
                        var enumDoublePropertyData = values.EnumDoubleProperties.SingleOrDefault(x => x.ObjectId == simpleCondition.Value.ObjectId);
                        if (enumDoublePropertyData == null)
                        {
                            throw BadRequestException.InvalidValueReference(apiEnumPropertyDefinition.Name);
                        }

                        // This compares the double exactly with Equals, unlike the 1e-6 tolerance
                        // in the compatibility builder, so 2.5000004 does not match an item of 2.5
                        // here.
                        var itemEnumDouble = apiEnumPropertyDefinition.Items.SingleOrDefault(item =>
                            item.Value.Equals(enumDoublePropertyData.Value.Value) && item.Description == enumDoublePropertyData.Value.Description);
                        if (itemEnumDouble == null)
                        {
                            throw BadRequestException.WrongValue(apiEnumPropertyDefinition.Name);
                        }

                        propertyValueData = apiEnumPropertyDefinition.CreateEnumDoublePropertyValueData(itemEnumDouble);
                        break;

                    case IEnumIntPropertyDefinition apiEnumPropertyDefinition:
                        var enumIntPropertyData = values.EnumIntProperties.SingleOrDefault(x => x.ObjectId == simpleCondition.Value.ObjectId);
                        if (enumIntPropertyData == null)
                        {
                            throw BadRequestException.InvalidValueReference(apiEnumPropertyDefinition.Name);
                        }

                        var itemEnumInt = apiEnumPropertyDefinition.Items.SingleOrDefault(item =>
                            item.Value == enumIntPropertyData.Value.Value && item.Description == enumIntPropertyData.Value.Description);
                        if (itemEnumInt == null)
                        {
                            throw BadRequestException.WrongValue(apiEnumPropertyDefinition.Name);
                        }

                        propertyValueData = apiEnumPropertyDefinition.CreateEnumIntPropertyValueData(itemEnumInt);
                        break;

                    case IEnumStringPropertyDefinition apiEnumPropertyDefinition:
                        var enumStringPropertyData = values.EnumStringProperties.SingleOrDefault(x => x.ObjectId == simpleCondition.Value.ObjectId);
                        if (enumStringPropertyData == null)
                        {
                            throw BadRequestException.InvalidValueReference(apiEnumPropertyDefinition.Name);
                        }

                        var itemEnumString = apiEnumPropertyDefinition.Items.SingleOrDefault(item =>
                            item.Value == enumStringPropertyData.Value.Value && item.Description == enumStringPropertyData.Value.Description);
                        if (itemEnumString == null)
                        {
                            throw BadRequestException.WrongValue(apiEnumPropertyDefinition.Name);
                        }

                        propertyValueData = apiEnumPropertyDefinition.CreateEnumStringPropertyValueData(itemEnumString);
                        break;
                    default:
                        throw BadRequestException.IncorrectPropertyDefinitionType();
                }
            }

            // A qualifier-based condition lets the API take the definition from the qualifier; a
            // direct definition uses the other overload with the remaining arguments null.
            // propertyValueData is null for operations flagged IsNullValue and for the save-only
            // case with a missing GUID.
            if (apiSearchConditionTargetQualifier != null)
            {
                return session.Objects.CreateSimpleCondition(apiSearchConditionTargetQualifier, simpleCondition.Operation, propertyValueData!, simpleCondition.Options);
            }
            else
            {
                return session.Objects.CreateSimpleCondition(null, apiPropertyDefinition, simpleCondition.Operation, propertyValueData!, null, simpleCondition.Options);
            }
        }
    }
}
