using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Common.Values.Integer;

namespace Welletec.Polynom.Api.Objects
{
    /// <summary>
    /// Definition of an integer property; values are plain int and carry no content hash.
    /// </summary>
    internal class IntegerPropertyDefinition : PropertyDefinition, IIntegerPropertyDefinition
    {
        #region Constructor

        /// <summary>
        /// Default constructor.
        /// </summary>
        public IntegerPropertyDefinition(ApiObjectMeta apiObjectMeta, int objectId)
            : base(apiObjectMeta, objectId)
        {
        }

        #endregion

        #region IIntegerPropertyDefinition Members

        /// <summary>
        /// Assigns the integer property value for specified IPropertyValueOwner with given contract.
        /// </summary>
        /// <param name="owner">The IPropertyValueOwner interface.</param>
        /// <param name="contract">The IContract interface.</param>
        /// <param name="value">The value to assign.</param>
        /// <returns>The IIntegerPropertyValue interface with assigned value.</returns>
        public IIntegerPropertyValue AssignIntegerPropertyValue(IPropertyValueOwner owner, IContract contract,
            int value)
        {
            // The cast holds only if AssignPropertyValue returns an integer value for an integer
            // definition.
            return (IIntegerPropertyValue)AssignPropertyValue(owner, contract, CreateIntegerPropertyValueData(value));
        }

        /// <summary>
        /// Assigns the integer property value for specified IPropertyValueOwner with given contract.
        /// </summary>
        /// <param name="wideOperation">The IWideOperation interface.</param>
        /// <param name="owner">The IPropertyValueOwner interface.</param>
        /// <param name="contract">The IContract interface.</param>
        /// <param name="value">The value to assign.</param>
        public void AssignIntegerPropertyValue(IWideOperation wideOperation, IPropertyValueOwner owner,
            IContract contract, int value)
        {
            // Null wideOperation means immediate assignment; otherwise the serialized value is
            // queued on the wide operation and nothing is returned.
            if (wideOperation == null)
            {
                AssignIntegerPropertyValue(owner, contract, value);
                return;
            }
            
            AssignPropertyValueWide(wideOperation, this, owner, contract, IntegerToData(value));
        }

        /// <summary>
        /// Assigns the integer property value for specified IPropertyValueOwner with given contract.
        /// </summary>
        /// <param name="owner">The IPropertyValueOwner interface.</param>
        /// <param name="contract">The IContract interface.</param>
        /// <param name="data">The property value data to assign.</param>
        /// <returns>The IIntegerPropertyValue interface with assigned value.</returns>
        public IIntegerPropertyValue AssignIntegerPropertyValue(IPropertyValueOwner owner, IContract contract,
            IIntegerPropertyValueData data)
        {
            return (IIntegerPropertyValue)AssignPropertyValue(owner, contract, data);
        }

        /// <summary>
        /// Creates the integer property value data for current IIntegerPropertyDefinition.
        /// </summary>
        /// <param name="value">The property value.</param>
        /// <returns>The IIntegerPropertyValueData interface with value.</returns>
        public IIntegerPropertyValueData CreateIntegerPropertyValueData(int value)
        {
            return new IntegerPropertyValueData(this, value);
        }

        /// <summary>
        /// Gets the default value data object for property value.
        /// </summary>
        /// <returns>The property value data.</returns>
        public override IPropertyValueData GetDefaultPropertyValueData()
        {
            // The default integer value is 0.
            return new IntegerPropertyValueData(this, 0);
        }

        /// <summary>
        /// Метод создает структуру для хранения заданного свойства.
        /// </summary>
        /// <param name="propertyValue">Объект хранимого свойства.</param>
        /// <returns>Созданная структура.</returns>
        public override IPropertyValueData ToApiPropValueDataDeserializeInternal(object propertyValue)
        {
            // Unboxing requires an exact boxed int; a long or short throws InvalidCastException,
            // and so does null.
            return CreateIntegerPropertyValueData((int)propertyValue);
        }

        /// <summary>
        /// Метод создает структуру для хранения заданного свойства.
        /// </summary>
        /// <param name="propertyValue">Объект хранимого свойства.</param>
        /// <returns>The ApiPropValueData structure.</returns>
        public override ApiPropValueData ToApiPropValueDataSerialize(IPropertyValueData propertyValue)
        {
            // Null serializes to null. The cast requires the value to implement IIntegerValue.
            if (propertyValue == null)
                return null;
            return IntegerToData(((IIntegerValue)propertyValue).Value);
        }

        ///<summary> 
        /// Преобразование в ApiPropValueData.
        /// </summary>
        /// <param name="integerPropertyValueData">Значение свойства.</param>
        /// <returns>Значение ApiPropValueData.</returns>
        public static ApiPropValueData IntegerToData(IIntegerPropertyValueData integerPropertyValueData)
        {
            // Integers use ValueHash.EmptyHash because the value itself is compared directly; see
            // UseValueHash on image definitions.
            return new ApiPropValueData(PropertyType.Integer, ValueHash.EmptyHash, integerPropertyValueData.Value);
        }

        /// <summary>
        /// Преобразование в ApiPropValueData.
        /// </summary>
        /// <param name="value"> Значение свойства.</param>
        /// <returns>Значение ApiPropValueData.</returns>
        public ApiPropValueData IntegerToData(int value) => IntegerToData(CreateIntegerPropertyValueData(value));

        #endregion
    }
}
