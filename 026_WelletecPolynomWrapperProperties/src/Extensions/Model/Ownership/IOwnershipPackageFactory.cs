/*
 * Declares the factory the ownership package uses to turn data records and live model objects into
 * model objects. Most members take a single data interface and return the matching model
 * interface, so the caller's record type decides which method applies. A second group builds
 * properties, behaviors and table settings from owners, definitions and options rather than from a
 * stored record. Because the factory extends IDisposable, its holder should dispose it once no
 * more objects are needed.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.BinaryProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.BooleanProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.ColorProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.DateTimeProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.GuidProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.ImageProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.NumericProperties.DoubleProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.NumericProperties.IntegerProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.OpticalProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Enum;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Set;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.Bool;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.Double;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.Int;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.String;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TextBasedProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.Table;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using System;


namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership
{
    /// <summary>
    /// Adds typed creation methods on top of the general IModelObjectsFactory contract.
    /// </summary>
    public interface IOwnershipPackageFactory : IModelObjectsFactory, IDisposable
    {

        /// <summary>
        /// Each Create…(data) method from here down returns the model object for the given record;
        /// for example, an IDoublePropertyValueData goes to CreateDoublePropertyValue, and an
        /// IUnmeasuredDoublePropertyValueData goes to CreateUnmeasuredDoublePropertyValue.
        /// </summary>
        IBinaryPropertyValue CreateBinaryPropertyValue(IBinaryPropertyValueData data);

        IBooleanPropertyValue CreateBooleanPropertyValue(IBooleanPropertyValueData data);

        IColorPropertyValue CreateColorPropertyValue(IColorPropertyValueData data);

        IContractPropValue CreateContractPropValue(IContractPropValueData data);

        IDateTimePropertyValue CreateDateTimePropertyValue(IDateTimePropertyValueData data);

        /// <summary>
        /// The resulting IDirectPropValue carries the same record in its Data property.
        /// </summary>
        IDirectPropValue CreateDirectPropValue(IDirectPropValueData data);

        IEnumBoolPropertyValue CreateEnumBoolPropertyValue(IEnumBoolPropertyValueData data);

        IEnumDoublePropertyValue CreateEnumDoublePropertyValue(IEnumDoublePropertyValueData data);

        IEnumIntPropertyValue CreateEnumIntPropertyValue(IEnumIntPropertyValueData data);

        IEnumPropertyValue CreateEnumPropertyValue(IEnumPropertyValueData data);

        IEnumStringPropertyValue CreateEnumStringPropertyValue(IEnumStringPropertyValueData data);

        IGuidPropertyValue CreateGuidPropertyValue(IGuidPropertyValueData data);

        IImagePropertyValue CreateImagePropertyValue(IImagePropertyValueData data);

        IIntegerPropertyValue CreateIntegerPropertyValue(IIntegerPropertyValueData data);

        IInheritableTableSettings CreateInheritableTableSettings(IInheritableTableSettingsData data);

        /// <summary>
        /// Takes IOpticPropertyValueData and returns IOpticPropertyValue, although the method name
        /// says Optical.
        /// </summary>
        IOpticPropertyValue CreateOpticalPropertyValue(IOpticPropertyValueData data);

        IPropertyImplementation CreatePropertyImplementation(IPropertyImplementationData data);

        /// <summary>
        /// Unlike the typed methods, this one accepts the base IPropValueData and returns the base
        /// IPropertyValue, so the caller does not pick a concrete value kind.
        /// </summary>
        IPropertyValue CreatePropertyValue(IPropValueData propValueData);

        /// <summary>
        /// Takes a live owner instead of a data record and returns the behavior object for that
        /// owner.
        /// </summary>
        IPropertyValueOwnerBehavior CreatePropertyValueOwnerBehavior(IPropertyOwner owner);

        IDoublePropertyValue CreateDoublePropertyValue(IDoublePropertyValueData data);

        IUnmeasuredDoublePropertyValue CreateUnmeasuredDoublePropertyValue(IUnmeasuredDoublePropertyValueData data);

        IRtfPropertyValue CreateRtfPropertyValue(IRtfPropertyValueData data);

        ISetPropertyValue CreateSetPropertyValue(ISetPropertyValueData data);

        IStringPropertyValue CreateStringPropertyValue(IStringPropertyValueData data);

        ITableColumnDefinition CreateTableColumnDefinition(ITableColumnDefinitionData data);

        /// <summary>
        /// Takes IUniqueContractPropertyValueData and returns IUniqueConceptPropertyValue, matching
        /// the types used in the registry's CreateUniqueConceptPropertyValue.
        /// </summary>
        IUniqueConceptPropertyValue CreateUniqueContractPropertyValue(IUniqueContractPropertyValueData data);

        IUserTableSettings CreateUserTableSettings(IUserTableSettingsData data);

        /// <summary>
        /// Builds a direct property from a live value owner and a property definition; the
        /// parameter named propertyQualifier is typed as IPropertyDefinition.
        /// </summary>
        IDirectProperty CreateDirectProperty(IPropertyValueOwner propertyValueOwner, PropertyDefinitions.IPropertyDefinition propertyQualifier, OwnerPropertyOptions options);
        /// <summary>
        /// Both table-settings methods take no arguments here, while the registry's versions take
        /// the structure item the settings belong to.
        /// </summary>
        IHierarchicalTableSettings CreateHierarchicalTableSettings();
        ICustomTableSettings CreateCustomTableSettings();
        /// <summary>
        /// Two overloads: the first derives the conceptual property from a contract property
        /// source, and the second takes the concept and property definition separately.
        /// </summary>
        IConceptualProperty CreateConceptualProperty(IPropertyOwner customPropertyOwner, IContractPropertySource contractPropertySource, OwnerPropertyOptions options);
        IConceptualProperty CreateConceptualProperty(IPropertyOwner customPropertyOwner, IConcept concept, PropertyDefinitions.IPropertyDefinition propertyDefinition, OwnerPropertyOptions options);
        IContractProperty CreateContractProperty(IPropertyOwner customPropertyOwner, IContractPropertySource contractPropertySource, OwnerPropertyOptions options);

        /// <summary>
        /// Builds the behavior for an owner that holds a single property value.
        /// </summary>
        ISinglePropertyValueOwnerBehavior CreateSinglePropertyValueOwnerBehavior(ISinglePropertyValueOwner singlePropertyValueOwner); 

        IStructureItemWithCustomizableTableBehavior CreateStructureItemWithCustomizableTableBehavior(IStructureItemWithTableSettings item);
    }
}
