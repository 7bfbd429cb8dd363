using System;
using System.Collections.Generic;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.DataContract.Struct;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using WrapperPropertyDefinition = Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions.IPropertyDefinition;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    internal abstract partial class PropertyValueImpl
    {
        /// <summary>
        /// Turns a value a client sent into the wrapper's value proxy of the definition's type,
        /// with the hash the client computed. No value gives the definition's default proxy.
        /// </summary>
        internal static PropertyValueProxy CreatePropertyValueProxy(ObjectManager objectManager, WrapperPropertyDefinition propertyDefinition, ApiPropValueData data)
        {
            var registry = objectManager.PropertiesModelRegistry.CommonModelRegistry;
            if (data.ValueData == null)
                return (PropertyValueProxy)propertyDefinition.CreateDefaultPropertyValueProxy();

            ValueHash? hash = data.Hash.Equals(ValueHash.EmptyHash) ? null : data.Hash;
            switch (data.PropertyType)
            {
                case PropertyType.String:
                    return new StringPropertyValueProxy((string)data.ValueData, registry, hash);
                case PropertyType.Rtf:
                    return new RtfPropertyValueProxy((string)data.ValueData, registry, hash);
                case PropertyType.Integer:
                    return new IntegerPropertyValueProxy(Convert.ToInt32(data.ValueData), registry, hash);
                case PropertyType.Boolean:
                    return new BooleanPropertyValueProxy((bool)data.ValueData, registry, hash);
                case PropertyType.Guid:
                    return new GuidPropertyValueProxy((Guid)data.ValueData, registry, hash);
                case PropertyType.Binary:
                    return new BinaryPropertyValueProxy((IReadOnlyCollection<byte>)data.ValueData, registry, hash);
                case PropertyType.Enum:
                    return new EnumPropertyValueProxy(new global::Polynom.Values.EnumItem(((EnumItemData)data.ValueData).Value), registry, hash);
                case PropertyType.Image:
                    return new ImagePropertyValueProxy((IReadOnlyCollection<byte>)data.ValueData, registry, hash);
                case PropertyType.Color:
                    return new ColorPropertyValueProxy((System.Drawing.Color)data.ValueData, registry, hash);
                case PropertyType.DateTime:
                {
                    var dateTime = (DateTimeValueData)data.ValueData;
                    return new DateTimePropertyValueProxy(dateTime.Value, dateTime.UseTime, registry, hash);
                }
                case PropertyType.Double:
                {
                    var number = (DoubleValueData)data.ValueData;
                    var measureUnitId = objectManager.ObjectIdMapper.ToCoreIdentifier(
                        objectManager.ApiObjectIdentifierConverter.CreateFullMdmApiObjectIdentifier(number.MeasureUnitGuid));
                    return new DoublePropertyValueProxy((PropValueDoubleFormat)number.Mode, number.Value, number.MinValue, number.MaxValue,
                        default, default, registry, hash, measureUnitId.IsEmpty ? null : measureUnitId);
                }
                default:
                    throw new NotSupportedException($"Values of type {data.PropertyType} are not taken from clients.");
            }
        }
    }
}
