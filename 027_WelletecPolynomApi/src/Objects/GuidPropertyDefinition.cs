/*
 * GuidPropertyDefinition is the Guid-typed property definition: it builds GuidPropertyValueData
 * tied to itself, assigns such data to an owner under a contract, and converts between that data
 * and ApiPropValueData for serialization. Direct assignment goes through the base
 * AssignPropertyValue and casts the result to IGuidPropertyValue. The wide-operation overload
 * instead serializes the Guid with GuidToData and passes it to AssignPropertyValueWide.
 */
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Common.Values;
using System;
using System.ComponentModel;
using Welletec.Polynom.Common.Values.Guid;


namespace Welletec.Polynom.Api.Objects
{
    internal class GuidPropertyDefinition : PropertyDefinition, IGuidPropertyDefinition, IPropertyDefinition, IDeleteableApiObject, IApiObject, IApiEntity, INotifyPropertyChanged, ICodeableApiObject, IAbsoluteCodeableApiObject, IBaseGroupMember, IPropertyQualifier, IAbleToHaveId, IAbleToHaveChangeableName, IAbleToHaveName, IAbleToHaveDescription
    {

        public GuidPropertyDefinition(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
        {
        }

        public IGuidPropertyValue AssignGuidPropertyValue(IPropertyValueOwner owner, IContract contract, Guid value) => (IGuidPropertyValue)AssignPropertyValue(owner, contract, CreateGuidPropertyValueData(value));

        public void AssignGuidPropertyValue(IWideOperation wideOperation, IPropertyValueOwner owner, IContract contract, Guid value)
        {
            // With no wide operation it falls back to direct assignment, and the returned value is
            // dropped because this overload returns void.
            if (wideOperation == null)
            {
                AssignGuidPropertyValue(owner, contract, value);
                return;
            }

            AssignPropertyValueWide(wideOperation, this, owner, contract, GuidToData(value));
        }

        public IGuidPropertyValue AssignGuidPropertyValue(IPropertyValueOwner owner, IContract contract, IGuidPropertyValueData data) => (IGuidPropertyValue)AssignPropertyValue(owner, contract, data);

        public IGuidPropertyValueData CreateGuidPropertyValueData(Guid value) => new GuidPropertyValueData(this, value);

        /// <summary>
        /// Guid.Empty is the default value.
        /// </summary>
        public override IPropertyValueData GetDefaultPropertyValueData() => new GuidPropertyValueData(this, Guid.Empty);

        /// <summary>
        /// A propertyValue that is not a boxed Guid makes the cast throw.
        /// </summary>
        public override IPropertyValueData ToApiPropValueDataDeserializeInternal(object propertyValue) => CreateGuidPropertyValueData((Guid)propertyValue);

        /// <summary>
        /// Null input yields null; otherwise the data must implement IGuidValue or the cast throws.
        /// </summary>
        public override ApiPropValueData ToApiPropValueDataSerialize(IPropertyValueData propertyValue) => propertyValue == null ? null : GuidToData(((IGuidValue)propertyValue).Value);

        /// <summary>
        /// The result is always tagged PropertyType.Guid and carries ValueHash.EmptyHash as its
        /// hash.
        /// </summary>
        public static ApiPropValueData GuidToData(IGuidPropertyValueData guidPropertyValueData) => new ApiPropValueData(PropertyType.Guid, ValueHash.EmptyHash, guidPropertyValueData.Value);
        /// <summary>
        /// Wraps the Guid in data bound to this definition before serializing it.
        /// </summary>
        public ApiPropValueData GuidToData(Guid value) => GuidToData(CreateGuidPropertyValueData(value));
    }

}
