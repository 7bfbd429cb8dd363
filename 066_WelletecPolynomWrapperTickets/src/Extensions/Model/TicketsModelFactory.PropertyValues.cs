/*
 * Builds the runtime model objects for link scopes, master data, measurements, serial-number
 * tables, ownership and property values by handing each data or owner object to a concrete
 * constructor along with the shared properties model registry. Every object built from a data
 * record goes through Ensure, which receives the data and a constructor delegate, and each of
 * these also receives the subscriptions manager. Managers, writers, behaviors and owner properties
 * are built with new on every call. CreatePropertyValue is the single entry point that picks a
 * typed creator from the runtime interface of its argument. The registry field is read with the
 * null-forgiving operator, so it has to be assigned before any of these methods run.
 */
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Measurements;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model.Export;
using Welletec.Polynom.Wrapper.Properties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Applicability;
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
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TextBasedProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Favorites;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Mdm;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.Table;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.SerialNumbersPackage;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;
using Welletec.Polynom.Wrapper.Storage.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model
{
    public partial class TicketsModelFactory : ITicketsModelFactory
    {
        #region Implementation of ILinksPackageFactory

        /// <summary>
        /// The constructor sits inside a lambda, so a LinkDefinitionEndScope is built only if
        /// Ensure invokes the delegate. The registry and subscriptions manager are read at that
        /// moment, not when this method is entered.
        /// </summary>
        public ILinkDefinitionEndScope CreateLinkDefinitionEndScope(ILinkDefinitionEndScopeData data)
        {
            return Ensure(data, () => new LinkDefinitionEndScope(data, _propertiesModelRegistry!, _subscriptionsManager));
        }

        #endregion

        #region Implementation of IMdmPackageFactory

        /// <summary>
        /// Returns a fresh MdmManager on each call, with no data record and no Ensure step. Two
        /// calls give two distinct managers that share only the registry.
        /// </summary>
        public IMdmManager CreateMdmManager()
        {
            return new MdmManager(_propertiesModelRegistry!);
        }

        #endregion

        #region Implementation of IMeasurementsModelFactory

        /// <inheritdoc/>
        public IMeasureEntity CreateMeasureEntity(IMeasureEntityData data)
        {
            // Entities receive the measurements sub-registry rather than the whole properties
            // registry, plus the RTF tools. The null-forgiving operator adds no runtime check, so
            // if the field is still null when Ensure runs the delegate, reading
            // MeasurementsModelRegistry throws NullReferenceException.
            return Ensure(data, () => new MeasureEntity(data, _propertiesModelRegistry!.MeasurementsModelRegistry,
                _subscriptionsManager, _rtfTools));
        }

        /// <inheritdoc/>
        public IMeasureUnit CreateMeasureUnit(IMeasureUnitData data)
        {
            // Units are built exactly like entities: measurements sub-registry, subscriptions
            // manager and RTF tools, deferred through Ensure.
            return Ensure(data, () => new MeasureUnit(data, _propertiesModelRegistry!.MeasurementsModelRegistry,
                _subscriptionsManager, _rtfTools));
        }

        /// <inheritdoc/>
        public IMeasureManager CreateMeasureManager(IMeasureManagerData data)
        {
            // Unlike entities and units, the manager takes the full properties registry and gets
            // no RTF tools.
            return Ensure(data,
                () => new MeasureManager(data, _propertiesModelRegistry!, _subscriptionsManager));
        }

        /// <inheritdoc/>
        public IMeasurementExportWriter CreateMeasurementExportSystem()
        {
            // Creates a new writer over the measurements sub-registry on every call; nothing is
            // cached, so callers that want one shared writer must keep the instance.
            return new MeasurementExportWriter(_propertiesModelRegistry!.MeasurementsModelRegistry);
        }

        #endregion IMeasurementsModelFactory

        #region Implementation of ISerialNumbersPackageFactory

        /// <summary>
        /// Wraps the given item in a new behavior object on each call and passes the item through
        /// unchanged. Nothing is cached here, so repeated calls for one item yield separate
        /// behaviors.
        /// </summary>
        public IStructureItemWithCustomizableTableBehavior CreateStructureItemWithCustomizableTableBehavior(
            IStructureItemWithTableSettings item)
        {
            return new StructureItemWithCustomizableTableBehavior(item, _propertiesModelRegistry!);
        }
        #endregion Implementation of ISerialNumbersPackageFactory

        #region Implementation of IOwnershipPackageFactory

        /// <summary>
        /// Follows the same pattern as the table behavior: each call builds a new
        /// SinglePropertyValueOwnerBehavior around the owner and the registry.
        /// </summary>
        public ISinglePropertyValueOwnerBehavior CreateSinglePropertyValueOwnerBehavior(
            ISinglePropertyValueOwner singlePropertyValueOwner)
        {
            return new SinglePropertyValueOwnerBehavior(singlePropertyValueOwner, _propertiesModelRegistry!);
        }

        #endregion Implementation of IOwnershipPackageFactory

        #region Implementation of IPropertyOwnershipPackageFactory

        /// <inheritdoc/>
        public IDirectProperty CreateDirectProperty(IPropertyValueOwner propertyValueOwner,
            IPropertyDefinition propertyQualifier, OwnerPropertyOptions options)
        {
            // A direct property ties a value owner to a property definition. The options pass
            // straight to the constructor, and each call yields a new instance.
            return new DirectProperty(propertyValueOwner, propertyQualifier, _propertiesModelRegistry!, options);
        }

        /// <inheritdoc/>
        public IConceptualProperty CreateConceptualProperty(IPropertyOwner customPropertyOwner, IConcept concept,
            IPropertyDefinition propertyDefinition, OwnerPropertyOptions options)
        {
            // This overload takes an explicit concept plus a definition. The contract-source
            // overload below builds the same class from the source alone.
            return new ConceptualProperty(customPropertyOwner, concept, propertyDefinition, _propertiesModelRegistry!,
                options);
        }

        public IContractProperty CreateContractProperty(IPropertyOwner customPropertyOwner,
            IContractPropertySource contractPropertySource, OwnerPropertyOptions options)
        {
            // Overload resolution picks the IContractPropertySource overload from the static type
            // of contractPropertySource. Returning its IConceptualProperty result as
            // IContractProperty compiles only because IConceptualProperty is an IContractProperty.
            return CreateConceptualProperty(customPropertyOwner, contractPropertySource, options);
        }

        /// <summary>
        /// Builds a conceptual property from a contract source with no separate concept or
        /// definition argument. CreateContractProperty routes through this overload.
        /// </summary>
        public IConceptualProperty CreateConceptualProperty(IPropertyOwner customPropertyOwner,
            IContractPropertySource contractPropertySource, OwnerPropertyOptions options)
        {
            return new ConceptualProperty(customPropertyOwner, contractPropertySource, _propertiesModelRegistry!, options);
        }

        #endregion Implementation of IPropertyOwnershipPackageFactory

        #region Implementation of IPropertyValuePackageFactory

        /// <summary>
        /// Maps a property value data object to its typed value by testing interfaces in case
        /// order, and the first match wins. If a data type implements several of these interfaces,
        /// moving a case changes which value class is built. Unmatched input falls to default and
        /// yields null rather than an exception. This includes a null argument, since type patterns
        /// never match null.
        /// </summary>
        public IPropertyValue? CreatePropertyValue(IPropValueData propValueData)
        {
            switch (propValueData)
            {
                // Each case passes the narrowed variable to its typed creator, so the result is
                // the same as a direct call to that creator.
                case IBinaryPropertyValueData binaryData:
                    return CreateBinaryPropertyValue(binaryData);

                case IBooleanPropertyValueData booleanData:
                    return CreateBooleanPropertyValue(booleanData);

                case IColorPropertyValueData colorData:
                    return CreateColorPropertyValue(colorData);

                case IDateTimePropertyValueData dateTimeData:
                    return CreateDateTimePropertyValue(dateTimeData);

                case IEnumPropertyValueData enumData:
                    return CreateEnumPropertyValue(enumData);

                case ISetPropertyValueData setData:
                    return CreateSetPropertyValue(setData);

                // The described row kinds (bool, double, int, string) are tested before the plain
                // double and integer cases further down. A data type matching both would therefore
                // be built as the row kind.
                case IEnumBoolPropertyValueData enumBoolData:
                    return CreateEnumBoolPropertyValue(enumBoolData);

                case IEnumDoublePropertyValueData enumDoubleData:
                    return CreateEnumDoublePropertyValue(enumDoubleData);

                case IEnumIntPropertyValueData enumIntData:
                    return CreateEnumIntPropertyValue(enumIntData);

                case IEnumStringPropertyValueData enumStringData:
                    return CreateEnumStringPropertyValue(enumStringData);

                case IGuidPropertyValueData guidData:
                    return CreateGuidPropertyValue(guidData);

                case IImagePropertyValueData imageData:
                    return CreateImagePropertyValue(imageData);

                // Plain double and integer data are checked only after every enum, set, GUID and
                // image case has failed to match.
                case IDoublePropertyValueData doubleData:
                    return CreateDoublePropertyValue(doubleData);

                case IIntegerPropertyValueData integerData:
                    return CreateIntegerPropertyValue(integerData);

                case IOpticPropertyValueData opticData:
                    return CreateOpticalPropertyValue(opticData);

                case IRtfPropertyValueData rtfData:
                    return CreateRtfPropertyValue(rtfData);

                case IStringPropertyValueData stringData:
                    return CreateStringPropertyValue(stringData);

                case ITablePropertyValueData tableData:
                    return CreateTablePropertyValue(tableData);

                // Callers of CreatePropertyValue must handle a null result for any data type not
                // listed above.
                default:
                    return null;
            }
        }

        /// <inheritdoc/>
        public IBinaryPropertyValue CreateBinaryPropertyValue(IBinaryPropertyValueData data)
        {
            // Like the other typed value creators here, this one runs the constructor inside
            // Ensure's delegate with the data, the full registry and the subscriptions manager.
            return Ensure(data, () => new BinaryPropertyValue(data, _propertiesModelRegistry!, _subscriptionsManager));
        }

        /// <inheritdoc/>
        public IBooleanPropertyValue CreateBooleanPropertyValue(IBooleanPropertyValueData data)
        {
            return Ensure(data, () => new BooleanPropertyValue(data, _propertiesModelRegistry!, _subscriptionsManager));
        }

        /// <inheritdoc/>
        public IColorPropertyValue CreateColorPropertyValue(IColorPropertyValueData data)
        {
            return Ensure(data, () => new ColorPropertyValue(data, _propertiesModelRegistry!, _subscriptionsManager));
        }

        /// <inheritdoc/>
        public IDateTimePropertyValue CreateDateTimePropertyValue(IDateTimePropertyValueData data)
        {
            // Date-time values follow the same deferred pattern, and the registry is dereferenced
            // only when the delegate runs.
            return Ensure(data,
                () => new DateTimePropertyValue(data, _propertiesModelRegistry!, _subscriptionsManager));
        }

        /// <inheritdoc/>
        public IEnumPropertyValue CreateEnumPropertyValue(IEnumPropertyValueData data)
        {
            // Enum and set data differ only in the value class chosen; both take the same three
            // arguments.
            return Ensure(data, () => new EnumPropertyValue(data, _propertiesModelRegistry!, _subscriptionsManager));
        }

        /// <inheritdoc/>
        public ISetPropertyValue CreateSetPropertyValue(ISetPropertyValueData data)
        {
            return Ensure(data, () => new SetPropertyValue(data, _propertiesModelRegistry!, _subscriptionsManager));
        }

        /// <inheritdoc/>
        public IEnumBoolPropertyValue CreateEnumBoolPropertyValue(IEnumBoolPropertyValueData data)
        {
            return Ensure(data, () => new EnumBoolPropertyValue(data, _propertiesModelRegistry!, _subscriptionsManager));
        }

        /// <inheritdoc/>
        public IEnumDoublePropertyValue CreateEnumDoublePropertyValue(IEnumDoublePropertyValueData data)
        {
            // The enum-with-description creators for double, int and string share this shape; the
            // case that reaches them is decided in CreatePropertyValue.
            return Ensure(data,
                () => new EnumDoublePropertyValue(data, _propertiesModelRegistry!, _subscriptionsManager));
        }

        /// <inheritdoc/>
        public IEnumIntPropertyValue CreateEnumIntPropertyValue(IEnumIntPropertyValueData data)
        {
            return Ensure(data, () => new EnumIntPropertyValue(data, _propertiesModelRegistry!, _subscriptionsManager));
        }

        /// <inheritdoc/>
        public IEnumStringPropertyValue CreateEnumStringPropertyValue(IEnumStringPropertyValueData data)
        {
            return Ensure(data,
                () => new EnumStringPropertyValue(data, _propertiesModelRegistry!, _subscriptionsManager));
        }

        /// <inheritdoc/>
        public IGuidPropertyValue CreateGuidPropertyValue(IGuidPropertyValueData data)
        {
            return Ensure(data, () => new GuidPropertyValue(data, _propertiesModelRegistry!, _subscriptionsManager));
        }

        /// <inheritdoc/>
        public IImagePropertyValue CreateImagePropertyValue(IImagePropertyValueData data)
        {
            // Image values get the registry and subscriptions manager only, with no RTF or
            // measurement-specific helpers.
            return Ensure(data, () => new ImagePropertyValue(data, _propertiesModelRegistry!, _subscriptionsManager));
        }

        /// <inheritdoc/>
        public IUnmeasuredDoublePropertyValue CreateUnmeasuredDoublePropertyValue(IUnmeasuredDoublePropertyValueData data)
        {
            // This constructor takes the subscriptions manager before the registry, the reverse of
            // the other value classes. CreatePropertyValue has no case for unmeasured data, so it
            // reaches this creator only through a direct call, unless its type matches an earlier
            // case there.
            return Ensure(data,
                () => new UnmeasuredDoublePropertyValue(data, _subscriptionsManager, _propertiesModelRegistry!));
        }

        /// <inheritdoc/>
        public IDoublePropertyValue CreateDoublePropertyValue(IDoublePropertyValueData data)
        {
            // Measured doubles get the full registry; the measurements sub-registry is not passed
            // separately the way it is for measure entities and units.
            return Ensure(data, () => new DoublePropertyValue(data, _propertiesModelRegistry!, _subscriptionsManager));
        }

        /// <inheritdoc/>
        public IIntegerPropertyValue CreateIntegerPropertyValue(IIntegerPropertyValueData data)
        {
            return Ensure(data, () => new IntegerPropertyValue(data, _propertiesModelRegistry!, _subscriptionsManager));
        }

        /// <inheritdoc/>
        public IOpticPropertyValue CreateOpticalPropertyValue(IOpticPropertyValueData data)
        {
            // The interface is IOpticPropertyValue while the method name says Optical; both refer
            // to the OpticPropertyValue class built here.
            return Ensure(data,
                () => new OpticPropertyValue(data, _propertiesModelRegistry!, _subscriptionsManager));
        }

        /// <inheritdoc/>
        public IRtfPropertyValue CreateRtfPropertyValue(IRtfPropertyValueData data)
        {
            // RTF values get the registry and subscriptions manager but not the _rtfTools field
            // that measure entities and units receive.
            return Ensure(data, () => new RtfPropertyValue(data, _propertiesModelRegistry!, _subscriptionsManager));
        }

        #endregion Implementation of IPropertyValuePackageFactory
    }
}
