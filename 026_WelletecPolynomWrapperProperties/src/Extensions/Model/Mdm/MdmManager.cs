/*
 * Implements property-definition maintenance on top of the properties model registry.
 * AssignDefaults writes concept default values onto a property owner. CanConvertTo and ConvertTo
 * turn a value of an enum-typed definition into one of its matching base type. CanChangeType and
 * ChangeType replace a definition with a new one of another type and move its property sources and
 * table column settings across. PrevalidatePropertyChanging rewrites or rejects new values for the
 * unique-id property of the element concept. All model access goes through the one registry passed
 * to the constructor.
 */
using System;
using System.Linq;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Mdm.Proxies;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.Table;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.Exceptions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Mdm
{
    public class MdmManager : IMdmManager
    {
        private readonly IPropertiesModelRegistry _registry;

        public MdmManager(IPropertiesModelRegistry registry)
        {
            _registry = registry;
        }

        /// <inheritdoc/>
        public void AssignDefaults(IPropertyOwner propertyOwner, IContract concept)
        {
            // A null owner or concept is a silent no-op rather than an error.
            if (propertyOwner == null || concept == null)
            {
                return;
            }

            var cpses = concept.ContractPropertySources;
            foreach (var cps in cpses)
            {
                // Sources flagged default-if-empty or dynamic are skipped, and so are sources with
                // no default value property or with a null default. Only the remaining sources get
                // a property created here.
                if (cps.IsDefaultIfEmpty || cps.IsDynamic)
                {
                    continue;
                }

                var dp = cps.DefaultPropertyValueProperty;
                if (dp == null || dp.Value is null)
                {
                    continue;
                }

                // Each property is created with OwnerPropertyOptions.DefaultNoEvents, then given
                // the stored default value together with its measure unit.
                var p = _registry.OwnershipPackageRegistry.CreateProperty(propertyOwner, cps, OwnerPropertyOptions.DefaultNoEvents);
                p.Assign(dp.Value, dp.MeasureUnit);
            }
        }

        /// <inheritdoc />
        public bool CanConvertTo(IPropertyDefinition propertyDefinition, PropertyDefinitionType newType)
        {
            // Only the three enum-to-base pairs are allowed: EnumInt to Integer, EnumDouble to
            // Double and EnumString to String. Every other old type returns false.
            var oldType = propertyDefinition.Meta.PropertyDefinitionType;
            switch (oldType)
            {
                case PropertyDefinitionType.EnumInt:
                    return newType == PropertyDefinitionType.Integer;
                case PropertyDefinitionType.EnumDouble:
                    return newType == PropertyDefinitionType.Double;
                case PropertyDefinitionType.EnumString:
                    return newType == PropertyDefinitionType.String;
            }

            return false;
        }

        /// <inheritdoc />
        public IPropertyValue ConvertTo(IPropertyValue propertyValue, PropertyDefinitionType oldType, IPropertyDefinition newPropertyDefinition)
        {
            // Mirrors the pairs in CanConvertTo without calling it. It returns null for a null
            // value or an unsupported pair. Otherwise it creates the value from the old value's
            // proxy, under the new definition and its storage type.
            IPropertyValue result = null;
            if (propertyValue == null)
            {
                return result;
            }

            var newType = newPropertyDefinition.Meta.PropertyDefinitionType;
            switch (oldType)
            {
                case PropertyDefinitionType.EnumInt:
                    if (newType == PropertyDefinitionType.Integer)
                    {
                        result = _registry.EnsurePropValue(newPropertyDefinition, newPropertyDefinition.StorageType, propertyValue.ToProxy());
                    }
                    break;
                case PropertyDefinitionType.EnumDouble:
                    if (newType == PropertyDefinitionType.Double)
                    {
                        result = _registry.EnsurePropValue(
                            newPropertyDefinition,
                            newPropertyDefinition.StorageType,
                            propertyValue.ToProxy());
                    }
                    break;
                case PropertyDefinitionType.EnumString:
                    if (newType == PropertyDefinitionType.String)
                    {
                        result = _registry.EnsurePropValue(
                            newPropertyDefinition,
                            newPropertyDefinition.StorageType,
                            propertyValue.ToProxy());
                    }
                    break;
            }

            return result;
        }

        /// <inheritdoc />
        public bool CanChangeType(IPropertyDefinition propertyDefinition, PropertyDefinitionType newType)
        {
            // A change needs all four conditions: a definition exists, it is not Transient, the
            // target type is not None, and the definition holds no values yet.
            return propertyDefinition != null
                   && propertyDefinition.StorageType != Engine.Core.Entity.CoreObjectStorageType.Transient
                   && newType != PropertyDefinitionType.None
                   && !propertyDefinition.HasValues;
        }

        /// <inheritdoc />
        public IPropertyDefinition ChangeType(IPropertyDefinition propertyDefinition, PropertyDefinitionType newType)
        {
            IPropertyDefinition resultPropertyDefinition = propertyDefinition;

            var oldType = propertyDefinition.Meta.PropertyDefinitionType;
            bool canChangeType = CanChangeType(propertyDefinition, newType);
            // Returns the input unchanged when the change is not allowed or the type is already
            // the requested one, so callers can always use the return value.
            if (!canChangeType || oldType == newType)
            {
                return resultPropertyDefinition;
            }

            var oldPropDefCode = propertyDefinition.Code;
            // The old definition gives up its code for a fresh GUID, so the replacement can be
            // created with the original code. If the original code was null or empty, the
            // replacement gets a new GUID instead.
            propertyDefinition.Code = Guid.NewGuid().ToString();

            if (string.IsNullOrEmpty(oldPropDefCode))
            {
                oldPropDefCode = Guid.NewGuid().ToString();
            }

            // The replacement keeps the old definition's owner group, name, code and description,
            // and only its type differs.
            resultPropertyDefinition = _registry.PropertyDefinitionsPackageRegistry.CreatePropertyDefinition(
                propertyDefinition.OwnerGroup,
                newType,
                propertyDefinition.Name,
                oldPropDefCode);
            resultPropertyDefinition.Description = propertyDefinition.Description;

            // copy sources
            var oldSources = propertyDefinition.InPropertySources.ToArray();
            foreach (var source in oldSources)
            {
                // Concept property sources are snapshotted into proxies before the source is
                // rebound to the new definition. This way their name, position and option settings
                // are the ones held under the old definition.
                var movableData = source.ContractPropertySources.ToArray().OfType<IConceptPropertySource>();
                var contractPropertySourceProxies = new System.Collections.Generic.List<ContractPropertySourceProxy>();
                foreach (var data in movableData)
                {
                    var contractPropertySourceData = new ContractPropertySourceProxy(data);
                    contractPropertySourceProxies.Add(contractPropertySourceData);
                }

                source.OwnerContract.UpdatePropertySource(source, resultPropertyDefinition);

                foreach (var proxy in contractPropertySourceProxies)
                {
                    // The value stored under the old type is deleted, then the saved settings are
                    // reapplied to the same source object.
                    proxy.Source.DeletePropertyValue();
                    proxy.AssignTo(proxy.Source);
                }
            }

            // copy settings 
            var columns = ((IPropertyQualifier)propertyDefinition).TableColumnDefinitionData.ToArray();
            var columnDefinitionProxies = new System.Collections.Generic.List<TableColumnDefinitionProxy>();
            foreach (var sd in columns)
            {
                var columnDefinitionData = new TableColumnDefinitionProxy(sd);
                columnDefinitionProxies.Add(columnDefinitionData);
            }

            foreach (var columnDefinitionProxy in columnDefinitionProxies)
            {
                // Each table column that used the old definition gets a column for the new one
                // from the same table settings, then takes the saved width and position.
                var tableColumnDefinition = columnDefinitionProxy.Source.StructureItemTableSettings
                                                                .EnsureRolePropertyQualifier(
                                                                    resultPropertyDefinition);
                columnDefinitionProxy.AssignTo(tableColumnDefinition);
            }

            // The old definition is deleted only after its sources and columns have been moved.
            propertyDefinition.Delete();
            return resultPropertyDefinition;
        }

        /// <inheritdoc />
        public IPropertyValueProxy PrevalidatePropertyChanging(IContractProperty property, IPropertyValueProxy newValueProxy)
        {
            // Only the unique-id property of the element concept on a non-transient owner is
            // checked. Every other value passes through untouched.
            if (!IsUniqueIdValidableProperty(property))
            {
                return newValueProxy;
            }

            return PrevalidateUniqueId(newValueProxy);
        }

        private bool IsUniqueIdValidableProperty(IContractProperty property)
        {
            //ignore local properties
            return property.PropertyValueOwner.StorageType != Engine.Core.Entity.CoreObjectStorageType.Transient &&
                   property.Contract == _registry.ConceptsPackageRegistry.ElementConcept &&
                   property.Definition == _registry.PropertyDefinitionsPackageRegistry.UniqueIdPropDef;
        }

        private IPropertyValueProxy PrevalidateUniqueId(IPropertyValueProxy proxy)
        {
            // The proxy must be a StringPropertyValueProxy, because the direct cast throws on any
            // other type.
            var stringProxy = (StringPropertyValueProxy)proxy;
            var oldValue = stringProxy.Value;
            var newValue = ValidateUniqueId(oldValue);

            //changes found
            if (newValue != oldValue)
            {
                // A new proxy is built only when validation changed the text. Otherwise the
                // caller's proxy is returned as is.
                var newProxy = new StringPropertyValueProxy(
                    newValue,
                    _registry.CommonModelRegistry,
                    null);
                return newProxy;
            }

            //no changes, just return
            return proxy;
        }

        /// <summary>
        /// The value must be non-empty, at most 240 characters, and split by ':' into exactly two
        /// parts. The first part must be non-empty and the second a GUID in "D" form (8-4-4-4-12
        /// hex digits with hyphens). Any failure throws StandardReferencesException with the
        /// formatted message.
        /// </summary>
        private string ValidateUniqueId(string value)
        {
            string exceptionMessage = string.Format(StringResources.ValidateUniqueIdException, value);
            if (string.IsNullOrEmpty(value))
            {
                throw new StandardReferencesException(exceptionMessage);
            }

            if (value.Length > 240)
            {
                throw new StandardReferencesException(exceptionMessage);
            }

            var words = value.Split(':');
            if (words.Length != 2)
            {
                throw new StandardReferencesException(exceptionMessage);
            }

            if (string.IsNullOrEmpty(words[0]))
            {
                throw new StandardReferencesException(exceptionMessage);
            }

            if (!Guid.TryParseExact(words[1], @"D", out _))
            {
                throw new StandardReferencesException(exceptionMessage);
            }

            // Dots are replaced with underscores. For example, "a.b:" followed by a hyphenated
            // GUID becomes "a_b:" with the same GUID, since a "D" GUID holds no dots.
            return value.Replace('.', '_');
        }
    }
}
