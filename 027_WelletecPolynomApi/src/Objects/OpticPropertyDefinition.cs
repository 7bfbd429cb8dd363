/*
 * OpticPropertyDefinition is the property definition for optic values made of six doubles:
 * ambient, diffuse, emission, shininess, specularity and transparency. The assign overloads build
 * an OpticPropertyValueData from the six numbers and hand it to the inherited AssignPropertyValue.
 * Inside a wide operation, they first convert it to ApiPropValueData. Serialization goes through
 * OpticToData, which tags the payload as PropertyType.Optic along with a hash of its bytes.
 * Deserialization rebuilds value data from an OpticValueData struct.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Metas;
using System.Runtime.CompilerServices;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.DataContract.Struct;


namespace Welletec.Polynom.Api.Objects
{
    internal class OpticPropertyDefinition : PropertyDefinition, IOpticPropertyDefinition
    {
        
        
        public OpticPropertyDefinition(ApiObjectMeta apiObjectMeta, int objectId) : 
                base(apiObjectMeta, objectId)
        {
        }
        
        public IOpticPropertyValue AssignOpticPropertyValue(IPropertyValueOwner owner, IContract contract, double ambient, double diffuse, double emission, double shininess, double specularity, double transparency)
        {
            return ((IOpticPropertyValue)(AssignPropertyValue(owner, contract, CreateOpticPropertyValueData(ambient, diffuse, emission, shininess, specularity, transparency))));
        }
        
        public void AssignOpticPropertyValue(IWideOperation wideOperation, IPropertyValueOwner owner, IContract contract, double ambient, double diffuse, double emission, double shininess, double specularity, double transparency)
        {
            // A null wide operation falls back to the direct assignment, and its returned value is
            // dropped because this overload returns nothing.
            if ((wideOperation == null))
            {
                this.AssignOpticPropertyValue(owner, contract, ambient, diffuse, emission, shininess, specularity, transparency);
                return;
            }
            // The wide path receives the already serialized form, so the hash and OpticValueData
            // are computed here before AssignPropertyValueWide is called, with this definition
            // passed explicitly.
            this.AssignPropertyValueWide(wideOperation, this, owner, contract, this.OpticToData(ambient, diffuse, emission, shininess, specularity, transparency));
        }
        
        public IOpticPropertyValue AssignOpticPropertyValue(IPropertyValueOwner owner, IContract contract, IOpticPropertyValueData data)
        {
            return ((IOpticPropertyValue)(AssignPropertyValue(owner, contract, data)));
        }
        
        public IOpticPropertyValueData CreateOpticPropertyValueData(double ambient, double diffuse, double emission, double shininess, double specularity, double transparency)
        {
            return new OpticPropertyValueData(this, ambient, diffuse, emission, shininess, specularity, transparency);
        }
        
        public override global::Welletec.Polynom.Api.DataContract.Objects.ApiPropValueData ToApiPropValueDataSerialize(IPropertyValueData propertyValue)
        {
            // Null input maps to null output. Any non-null value must implement IOpticValue, or
            // the cast throws InvalidCastException.
            if ((propertyValue == null))
            {
                return null;
            }
            global::Welletec.Polynom.Common.Values.Optic.IOpticValue data = ((global::Welletec.Polynom.Common.Values.Optic.IOpticValue)(propertyValue));
            return this.OpticToData(data.Ambient, data.Diffuse, data.Emission, data.Shininess, data.Specularity, data.Transparency);
        }

        /// <summary>
        /// The argument must be the concrete OpticPropertyValueData class, because its
        /// OpticValueData is read through a cast. Any other IOpticPropertyValueData implementation
        /// throws InvalidCastException. The hash is taken from ToBytes of the same data, so the
        /// hash and the payload describe one value.
        /// </summary>
        public static global::Welletec.Polynom.Api.DataContract.Objects.ApiPropValueData OpticToData(IOpticPropertyValueData opticPropertyValueData)
        {
            return new global::Welletec.Polynom.Api.DataContract.Objects.ApiPropValueData(global::Welletec.Polynom.Api.PropertyType.Optic, global::Welletec.Polynom.Common.Values.ValueHash.Create(opticPropertyValueData.ToBytes()), ((OpticPropertyValueData)(opticPropertyValueData)).OpticValueData);
        }
        
        public ApiPropValueData OpticToData(double ambient, double diffuse, double emission, double shininess, double specularity, double transparency)
        {
            // Example: the six values 0.2, 0.8, 0, 10, 0.5, 0 become one OpticPropertyValueData
            // bound to this definition, which the static overload then turns into an Optic-tagged
            // ApiPropValueData.
            return OpticToData(CreateOpticPropertyValueData(ambient, diffuse, emission, shininess, specularity, transparency));
        }
        
        public override IPropertyValueData GetDefaultPropertyValueData()
        {
            // The default value has all six components at zero.
            return new OpticPropertyValueData(this, 0, 0, 0, 0, 0, 0);
        }
        
        public override IPropertyValueData ToApiPropValueDataDeserializeInternal(object propertyValue)
        {
            // propertyValue must be a boxed OpticValueData. Unboxing any other type throws, and a
            // null fails as well.
            global::Welletec.Polynom.Api.DataContract.Struct.OpticValueData data = ((global::Welletec.Polynom.Api.DataContract.Struct.OpticValueData)(propertyValue));
            return this.CreateOpticPropertyValueData(data.Ambient, data.Diffuse, data.Emission, data.Shininess, data.Specularity, data.Transparency);
        }
    }
}
