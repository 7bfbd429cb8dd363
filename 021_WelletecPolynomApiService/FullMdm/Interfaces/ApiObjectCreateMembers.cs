using System;
using Welletec.Polynom.Common.Helpers;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Wrappers = Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;

namespace Welletec.Polynom.Api.Service
{
    /// <summary>
    /// The server's create, copy and move calls in the form the operations send them: each is the
    /// wrapper's call followed by setting the values the wrapper's call does not take. The wrappers
    /// create objects with their own storage type, so the storage type sent is not used. References,
    /// concepts, catalogs, groups, elements and documents are created through the session's event loggers.
    /// </summary>
    public static partial class ApiObjectCreateMembers
    {
        /// <summary>
        /// Writes the member the getter reads (named by the getter's text, as in x => x.Name) only
        /// when the value differs from the current one.
        /// </summary>
        public static void SetValueIfChanged<T, TValue>(this T apiObject, Func<T, TValue> getter, TValue value,
            [System.Runtime.CompilerServices.CallerArgumentExpression(nameof(getter))] string getterText = "") where T : class
        {
            if (System.Collections.Generic.EqualityComparer<TValue>.Default.Equals(getter(apiObject), value))
                return;
            apiObject.SetWrapperValue(getterText.Substring(getterText.LastIndexOf('.') + 1).Trim(), value);
        }

        extension(IConcept apiObject)
        {
            public IConcept CreateSubConcept(string name, string code, string description, Guid? id, ObjectStorageType storageType)
            {
                var concept = apiObject.ToApiObject<IConcept>(apiObject.GetEventLoggers().ConceptLogger.LogCreating(
                    () => (id.HasValue ? apiObject.CallWrapper<IConcept>("CreateSubConcept", id.Value, name, code)
                        : apiObject.CallWrapper<IConcept>("CreateSubConcept", name, code)).GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.IConcept>()!));
                if (description != null)
                    concept.SetWrapperValue("Description", description);
                return concept;
            }
        }

        extension(IPropDefGroupOwner apiObject)
        {
            public IPropDefGroup CreatePropDefGroup(string name, Guid? id, ObjectStorageType storageType) =>
                id.HasValue ? apiObject.CallWrapper<IPropDefGroup>("CreatePropertyDefinitionCatalogNode", id.Value, name)
                    : apiObject.CallWrapper<IPropDefGroup>("CreatePropertyDefinitionCatalogNode", name);
        }

        extension(IPropDefGroup apiObject)
        {
            /// <summary>
            /// Property definitions are made by the wrappers' registry, in the group given.
            /// </summary>
            public IStringPropertyDefinition CreateStringPropertyDefinition(string name, string code, string description, Guid? id, ObjectStorageType storageType)
            {
                var definition = apiObject.GetRegistry().PropertyDefinitionsPackageRegistry.CreateStringPropertyDefinition(id ?? CombGuidHelper.NewGuid(),
                    apiObject.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions.IPropDefGroup>(), name, code);
                if (description != null)
                    definition.Description = description;
                return apiObject.ToApiObject<IStringPropertyDefinition>(definition);
            }

            public IIntegerPropertyDefinition CreateIntegerPropertyDefinition(string name, string code, string description, Guid? id, ObjectStorageType storageType) => apiObject.CreatePropertyDefinition<IIntegerPropertyDefinition>(PropertyDefinitionType.Integer, name, code, description, id);

            public IDoublePropertyDefinition CreateDoublePropertyDefinition(string name, string code, IMeasureEntity measureEntity, string description, Guid? id, ObjectStorageType storageType)
            {
                var definition = apiObject.CreatePropertyDefinition<IDoublePropertyDefinition>(PropertyDefinitionType.Double, name, code, description, id);
                if (measureEntity != null)
                    definition.SetWrapperValue("MeasureEntity", measureEntity);
                return definition;
            }

            public IBooleanPropertyDefinition CreateBooleanPropertyDefinition(string name, string code, string description, Guid? id, ObjectStorageType storageType) => apiObject.CreatePropertyDefinition<IBooleanPropertyDefinition>(PropertyDefinitionType.Boolean, name, code, description, id);

            public IColorPropertyDefinition CreateColorPropertyDefinition(string name, string code, string description, Guid? id, ObjectStorageType storageType) => apiObject.CreatePropertyDefinition<IColorPropertyDefinition>(PropertyDefinitionType.Color, name, code, description, id);

            public IOpticPropertyDefinition CreateOpticPropertyDefinition(string name, string code, string description, Guid? id, ObjectStorageType storageType) => apiObject.CreatePropertyDefinition<IOpticPropertyDefinition>(PropertyDefinitionType.Optical, name, code, description, id);

            public IBinaryPropertyDefinition CreateBinaryPropertyDefinition(string name, string code, string description, Guid? id, ObjectStorageType storageType) => apiObject.CreatePropertyDefinition<IBinaryPropertyDefinition>(PropertyDefinitionType.Binary, name, code, description, id);

            public IImagePropertyDefinition CreateImagePropertyDefinition(string name, string code, string description, Guid? id, ObjectStorageType storageType) => apiObject.CreatePropertyDefinition<IImagePropertyDefinition>(PropertyDefinitionType.Image, name, code, description, id);

            public IRtfPropertyDefinition CreateRtfPropertyDefinition(string name, string code, string description, Guid? id, ObjectStorageType storageType) => apiObject.CreatePropertyDefinition<IRtfPropertyDefinition>(PropertyDefinitionType.Rtf, name, code, description, id);

            public IDateTimePropertyDefinition CreateDateTimePropertyDefinition(string name, string code, string description, Guid? id, ObjectStorageType storageType) => apiObject.CreatePropertyDefinition<IDateTimePropertyDefinition>(PropertyDefinitionType.DateTime, name, code, description, id);

            public IGuidPropertyDefinition CreateGuidPropertyDefinition(string name, string code, string description, Guid? id, ObjectStorageType storageType) => apiObject.CreatePropertyDefinition<IGuidPropertyDefinition>(PropertyDefinitionType.Guid, name, code, description, id);

            public IEnumBoolPropertyDefinition CreateEnumBoolPropertyDefinition(string name, string code, string description, Guid? id, ObjectStorageType storageType) => apiObject.CreatePropertyDefinition<IEnumBoolPropertyDefinition>(PropertyDefinitionType.EnumBool, name, code, description, id);

            public IEnumDoublePropertyDefinition CreateEnumDoublePropertyDefinition(string name, string code, string description, Guid? id, ObjectStorageType storageType) => apiObject.CreatePropertyDefinition<IEnumDoublePropertyDefinition>(PropertyDefinitionType.EnumDouble, name, code, description, id);

            public IEnumIntPropertyDefinition CreateEnumIntPropertyDefinition(string name, string code, string description, Guid? id, ObjectStorageType storageType) => apiObject.CreatePropertyDefinition<IEnumIntPropertyDefinition>(PropertyDefinitionType.EnumInt, name, code, description, id);

            public IEnumStringPropertyDefinition CreateEnumStringPropertyDefinition(string name, string code, string description, Guid? id, ObjectStorageType storageType) => apiObject.CreatePropertyDefinition<IEnumStringPropertyDefinition>(PropertyDefinitionType.EnumString, name, code, description, id);

            public ITablePropertyDefinition CreateTablePropertyDefinition(string name, string code, string description, Guid? id, ObjectStorageType storageType) => apiObject.CreatePropertyDefinition<ITablePropertyDefinition>(PropertyDefinitionType.Table, name, code, description, id);

            /// <summary>
            /// Enum and set definitions get their items in the order given.
            /// </summary>
            public IEnumPropertyDefinition CreateEnumPropertyDefinition(string name, string code, string description, System.Collections.Generic.IEnumerable<string> items, Guid? id, ObjectStorageType storageType) =>
                AddItems(apiObject.CreatePropertyDefinition<IEnumPropertyDefinition>(PropertyDefinitionType.Enum, name, code, description, id), items);

            public ISetPropertyDefinition CreateSetPropertyDefinition(string name, string code, string description, System.Collections.Generic.IEnumerable<string> items, Guid? id, ObjectStorageType storageType) =>
                AddItems(apiObject.CreatePropertyDefinition<ISetPropertyDefinition>(PropertyDefinitionType.Set, name, code, description, id), items);

            /// <summary>
            /// A definition of the given kind made by the wrappers' registry in the group, as the API object T.
            /// </summary>
            private T CreatePropertyDefinition<T>(PropertyDefinitionType type, string name, string code, string description, Guid? id)
            {
                var definition = apiObject.GetRegistry().PropertyDefinitionsPackageRegistry.CreatePropertyDefinition(id ?? CombGuidHelper.NewGuid(),
                    apiObject.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions.IPropDefGroup>(), type, name, code);
                if (description != null)
                    definition.Description = description;
                return apiObject.ToApiObject<T>(definition);
            }
        }

        private static T AddItems<T>(T definition, System.Collections.Generic.IEnumerable<string>? items) where T : class
        {
            foreach (var item in items ?? [])
                definition.CallWrapper<object>("AddItem", item);
            return definition;
        }

        extension(IProperty apiObject)
        {
            /// <summary>
            /// The wrapper's property is not stored: its session identifier (type and number) makes its Id.
            /// </summary>
            public Guid Id => apiObject.GetWrapper<Welletec.Polynom.Engine.Common.Interfaces.IIdentificable>() is { } property
                ? new Guid(property.ObjectId, property.TypeId, 0, new byte[8]) : Guid.Empty;
        }

        extension(IDoublePropertyValueData apiObject)
        {
            /// <summary>
            /// The wrapper's kind of double value: the mode of the same name.
            /// </summary>
            public DoublePropertyMode Mode => apiObject.GetWrapperValue<DoublePropertyMode>("Kind");
        }

        extension(IPropertyOwner apiObject)
        {
            /// <summary>
            /// An own property is the owner's value under the own concept: the definition's default value.
            /// </summary>
            public void CreateOwnProperty(IPropertyDefinition propertyDefinition) =>
                apiObject.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyValueOwner>()!.AssignPropertyValue(propertyDefinition.WrapperPropertyDefinition, null,
                    propertyDefinition.WrapperPropertyDefinition!.CreateDefaultPropertyValueProxy());

            public void CreateOwnProperties(System.Collections.Generic.IEnumerable<IPropertyDefinition> propertyDefinitions)
            {
                foreach (var propertyDefinition in propertyDefinitions)
                    apiObject.CreateOwnProperty(propertyDefinition);
            }

            /// <summary>
            /// The owner's value under the own concept is let go: false when it had none.
            /// </summary>
            public bool DeleteOwnProperty(IPropertyDefinition propertyDefinition) =>
                apiObject.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyValueOwner>()!.RemoveRolePropDef(propertyDefinition.WrapperPropertyDefinition!);
        }

        extension(ISimpleRowPropertyDefinition apiObject)
        {
            /// <summary>
            /// The item of the value is deleted: false when the definition has none.
            /// </summary>
            public bool RemoveItem(string item)
            {
                var found = apiObject.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.ISimpleRowPropertyDefinition>()!.FindItem(item);
                found?.Delete();
                return found != null;
            }
        }

        extension(IFormulaCatalog apiObject)
        {
            public IFormulaGroup CreateFormulaGroup(string name, Guid? id, ObjectStorageType storageType) =>
                id.HasValue ? apiObject.CreateFormulaGroup(id.Value, name) : apiObject.CreateFormulaGroup(name);
        }

        extension(IFormulaGroup apiObject)
        {
            public IFormulaGroup CreateFormulaGroup(string name, Guid? id, ObjectStorageType storageType) =>
                id.HasValue ? apiObject.CreateFormulaGroup(id.Value, name) : apiObject.CreateFormulaGroup(name);

            /// <summary>
            /// Formulas are made by the wrappers' registry in the group given (persistent); a code sent replaces the one made from the id.
            /// </summary>
            public IFormula CreateFormula(string name, string body, string code, string description, Guid? id, ObjectStorageType storageType)
            {
                var formula = apiObject.GetRegistry().FormulasPackageRegistry.CreateFormula(id ?? CombGuidHelper.NewGuid(), Welletec.Polynom.Engine.Core.Entity.CoreObjectStorageType.Persistent,
                    apiObject.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.IFormulaGroup>()!, name);
                formula.Body = body;
                if (code != null)
                    formula.Code = code;
                if (description != null)
                    formula.Description = description;
                return apiObject.ToApiObject<IFormula>(formula);
            }

            /// <summary>
            /// Moves the group under another group, or to the top of a catalog.
            /// </summary>
            public void MoveTo(IFormulaGroupOwner? owner)
            {
                if (owner is IBaseGroup group)
                {
                    apiObject.MoveTo(group);
                    return;
                }
                apiObject.SetWrapperValue("ParentGroup", null);
                apiObject.SetWrapperValue("Catalog", owner);
            }

            public bool CanMoveTo(IFormulaGroupOwner? owner) =>
                owner is IBaseGroup group ? apiObject.CanMoveTo(group) : owner is IFormulaCatalog;
        }

        extension(IFormula apiObject)
        {
            public IFormula CopyTo(IFormulaGroup formulaGroup, string nameOfCopy) =>
                apiObject.CallWrapper<IFormula>("CopyTo", formulaGroup, nameOfCopy);
        }

        extension(IContract apiObject)
        {
            /// <summary>
            /// The wrapper gives the new source an identifier of its own.
            /// </summary>
            public IPropertySource CreatePropertySource(IPropertyDefinition definition, Guid? id, ObjectStorageType storageType) =>
                apiObject.CallWrapper<IPropertySource>("CreatePropertySource", definition, storageType);
        }

        extension(IPropertyValueData apiObject)
        {
            public PropertyType Type => apiObject.CallWrapper<PropertyType>("GetPropertyValueType");

            public bool IsNull => apiObject.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyValue>()?.ToProxy().IsNull ?? true;
        }

        extension(IPropertyDefinition apiObject)
        {
            /// <summary>
            /// The owner's wrapper assigns values; a null contract is the owner's own concept.
            /// </summary>
            public IPropertyValue AssignPropertyValue(IPropertyValueOwner owner, IContract contract, IPropertyValueData data) =>
                owner.CallWrapper<IPropertyValue>("AssignPropertyValue", apiObject, contract, data);
        }

        extension(IReference apiObject)
        {
            public ICatalog CreateCatalog(string name, int? iconCode, bool? isEntry, Guid? id, ObjectStorageType storageType)
            {
                var catalog = apiObject.ToApiObject<ICatalog>(apiObject.GetEventLoggers().CatalogLogger.LogCreating(
                    () => (id.HasValue ? apiObject.CallWrapper<ICatalog>("CreateCatalog", id.Value, name) : apiObject.CallWrapper<ICatalog>("CreateCatalog", name)).GetWrapper<Wrappers.ICatalog>()!,
                    apiObject.GetWrapper<Wrappers.IReference>()!));
                if (iconCode.HasValue)
                    catalog.SetWrapperValue("IconCode", iconCode.Value);
                if (isEntry.HasValue)
                    catalog.SetWrapperValue("IsEntry", isEntry.Value);
                return catalog;
            }
        }

        extension(ICatalog apiObject)
        {
            public IGroup CreateGroup(string name, bool? isEntry, int? iconCode, Guid? id, ObjectStorageType storageType)
            {
                var group = apiObject.ToApiObject<IGroup>(apiObject.GetEventLoggers().GroupLogger.LogCreating(
                    () => (id.HasValue ? apiObject.CallWrapper<IGroup>("CreateGroup", id.Value, name) : apiObject.CallWrapper<IGroup>("CreateGroup", name)).GetWrapper<Wrappers.IGroup>()!,
                    apiObject.GetStructureItemReference()));
                if (isEntry.HasValue)
                    group.SetWrapperValue("IsEntry", isEntry.Value);
                if (iconCode.HasValue)
                    group.SetWrapperValue("IconCode", iconCode.Value);
                return group;
            }
        }

        extension(IGroup apiObject)
        {
            public IGroup CopyTo(IGroupOwner? groupOwner, string nameOfCopy, ClassificationCopyingOptions options) =>
                apiObject.CallWrapper<IGroup>("CopyTo", groupOwner, nameOfCopy, options, apiObject.CheckProtectionCallback());

            public IGroup CreateGroup(string name, bool? isEntry, int? iconCode, Guid? id, ObjectStorageType storageType)
            {
                var group = apiObject.ToApiObject<IGroup>(apiObject.GetEventLoggers().GroupLogger.LogCreating(
                    () => (id.HasValue ? apiObject.CallWrapper<IGroup>("CreateGroup", id.Value, name) : apiObject.CallWrapper<IGroup>("CreateGroup", name)).GetWrapper<Wrappers.IGroup>()!,
                    apiObject.GetStructureItemReference()));
                if (isEntry.HasValue)
                    group.SetWrapperValue("IsEntry", isEntry.Value);
                if (iconCode.HasValue)
                    group.SetWrapperValue("IconCode", iconCode.Value);
                return group;
            }

            public IElement CreateElement(string name, Guid? id, ObjectStorageType storageType, Protection protection) =>
                apiObject.ToApiObject<IElement>(apiObject.GetEventLoggers().ElementLogger.LogCreating(
                    () => (id.HasValue ? apiObject.CreateElement(id.Value, name, (byte)protection) : apiObject.CreateElement(name, (byte)protection)).GetWrapper<Wrappers.IElement>()!,
                    apiObject.GetWrapper<Wrappers.IGroup>()!));
        }

        extension(IElement apiObject)
        {
            /// <summary>The wrapper adds an extra location as a string attribute of the element.</summary>
            public IStringAttribute CreateExtraLocation(string extraLocation)
            {
                var element = apiObject.GetWrapper<Wrappers.IElement>()!;
                return apiObject.ToApiObject<IStringAttribute>(apiObject.GetEventLoggers().ElementLogger.LogAddingExtraLocation(
                    () => element.AddExtraLocation(extraLocation), element, extraLocation));
            }
        }

        extension(IGroup apiObject)
        {
            /// <summary>The wrappers catalogue an element in one more group as a multi-cataloged item of it.</summary>
            public IMultiCatalogedItem AddElement(IElement element) =>
                apiObject.ToApiObject<IMultiCatalogedItem>(apiObject.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.IMultiGroup>()!
                    .CreateMultiCatalogedElement(element.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.IGroupPropertyOwner>()!));
        }

        extension(IRestrictedList apiObject)
        {
            /// <summary>The wrappers count a restricted list's owners in a statistic they make on request.</summary>
            public System.Collections.Generic.IReadOnlyList<IStatisticItem> Statistic =>
                apiObject.ToApiValue<System.Collections.Generic.IReadOnlyList<IStatisticItem>>(
                    Welletec.Polynom.Wrapper.Properties.Extensions.Model.RestrictedLists.Statistic.RestrictedListStatisticExtensions.GetStatistic(
                        apiObject.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.RestrictedLists.IRestrictedList>()!, apiObject.GetRegistry(),
                        Welletec.Polynom.Wrapper.Common.Extensions.Statistic.StatisticOptions.Objects, apiObject.GetRegistry().CommonModelRegistry.ObjectIdGenerator));
        }

        extension(ILinkDefGroup apiObject)
        {
            /// <summary>
            /// A new link definition with its source end and its destination end.
            /// </summary>
            public ILinkDefinition CreateLinkDefinition(string sourceName, string destinationName,
                LinkEndMultiplicity? sourceMultiplicity, LinkEndMultiplicity? destinationMultiplicity, Guid? id,
                ObjectStorageType storageType, Guid? sourceEndId, Guid? destinationEndId)
            {
                var linkDefinition = id.HasValue ? apiObject.CreateLinkDefinition(id.Value) : apiObject.CreateLinkDefinition();
                linkDefinition.CallWrapper<object>("CreateLinkDefinitionEnd", sourceEndId ?? CombGuidHelper.NewGuid(), sourceName, sourceMultiplicity, null);
                linkDefinition.CallWrapper<object>("CreateLinkDefinitionEnd", destinationEndId ?? CombGuidHelper.NewGuid(), destinationName, destinationMultiplicity, null);
                return linkDefinition;
            }
        }

        extension(IMeasureEntity apiObject)
        {
            public IMeasureUnit CreateMeasureUnit(string name, double fromBasicFactor, double fromBasicOffset,
                string designation, string code, Guid? id, ObjectStorageType storageType)
            {
                var unit = id.HasValue ? apiObject.CallWrapper<IMeasureUnit>("CreateMeasureUnit", id.Value, name) : apiObject.CallWrapper<IMeasureUnit>("CreateMeasureUnit", name);
                unit.SetWrapperValue("FromBasicFactor", fromBasicFactor);
                unit.SetWrapperValue("FromBasicOffset", fromBasicOffset);
                unit.SetWrapperValue("Designation", designation);
                unit.SetWrapperValue("CodeOkei", code);
                return unit;
            }
        }
    
        extension(ILinkDefinitionEnd apiObject)
        {
            /// <summary>
            /// Deletes the links of the other end's item with every item of this end.
            /// </summary>
            public void DeleteLinkInstances(ILinkable otherEndLinkableItem)
            {
                var end = apiObject.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkDefinitionEnd>()!;
                var other = otherEndLinkableItem.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkable>();
                end.DeleteLinkInstances(other, end.OtherEnd.GetSources(other));
            }

            public bool Contains(IConcept concept) => apiObject.CallWrapper<bool>("Contains", concept);
        }

        extension(IViewpointCatalog apiObject)
        {
            public bool Contains(IPropertyOwner propertyOwner) => apiObject.CallWrapper<bool>("Contains", propertyOwner);
        }
    }
}
