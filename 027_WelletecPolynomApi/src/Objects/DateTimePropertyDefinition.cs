using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Common.Values.DateTime;

namespace Welletec.Polynom.Api.Objects
{
    /// <summary>
    /// Свойство типа "дата и время"
    /// </summary>
    internal class DateTimePropertyDefinition : PropertyDefinition, IDateTimePropertyDefinition
    {
        /// <summary>
        /// Создать экземпляр объекта
        /// </summary>
        public DateTimePropertyDefinition(ApiObjectMeta apiObjectMeta, int objectId)
            : base(apiObjectMeta, objectId)
        {
        }

        /// <summary>
        /// Присвоить значение свойства типа "дата и время"
        /// </summary>
        public IDateTimePropertyValue AssignDateTimePropertyValue(IPropertyValueOwner owner, IContract contract, System.DateTime value, bool useTime = false)
        {
            // The value is wrapped as data first, and the returned object is cast to the date-time
            // value interface.
            return (IDateTimePropertyValue)AssignPropertyValue(owner, contract, CreateDateTimePropertyValueData(value, useTime));
        }

        /// <summary>
        /// Присвоить значение свойства типа "дата и время"
        /// </summary>
        public void AssignDateTimePropertyValue(IWideOperation wideOperation, IPropertyValueOwner owner, IContract contract, System.DateTime value, bool useTime = false)
        {
            // A null wide operation falls back to an immediate single assignment, and nothing is
            // returned in that case.
            if (wideOperation == null)
            {
                AssignDateTimePropertyValue(owner, contract, value, useTime);
            }
            else
            {
                // Inside a wide operation the value is queued as serialised data and no value
                // object is returned.
                AssignPropertyValueWide(wideOperation, this, owner, contract, DateTimeToData(value, useTime));
            }
        }

        /// <summary>
        /// Присвоить значение свойства типа "дата и время"
        /// </summary>
        public IDateTimePropertyValue AssignDateTimePropertyValue(IPropertyValueOwner owner, IContract contract, IDateTimePropertyValueData data)
        {
            return (IDateTimePropertyValue)AssignPropertyValue(owner, contract, data);
        }

        /// <summary>
        /// Получить данные значения свойства типа "дата и время"
        /// </summary>
        public IDateTimePropertyValueData CreateDateTimePropertyValueData(System.DateTime value, bool useTime)
        {
            return new DateTimePropertyValueData(this, value, useTime);
        }

        /// <summary>
        /// Перевести данные значения в Api data
        /// </summary>
        public override ApiPropValueData ToApiPropValueDataSerialize(IPropertyValueData propertyValue)
        {
            // A null value serialises to null instead of to empty data.
            if (propertyValue == null)
            {
                return null;
            }
            // The cast assumes that every value given to this definition implements
            // IDateTimeValue.
            var dateTimeValue = (IDateTimeValue)propertyValue;
            return DateTimeToData(dateTimeValue.Value, dateTimeValue.UseTime);
        }

        /// <summary>
        /// Перевести данные дата-время в Api data
        /// </summary>
        public static ApiPropValueData DateTimeToData(IDateTimePropertyValueData dateTimePropertyValueData)
        {
            // The hash is always the empty one, and the cast fails for any implementation other
            // than DateTimePropertyValueData.
            return new ApiPropValueData(PropertyType.DateTime, ValueHash.EmptyHash, ((DateTimePropertyValueData)dateTimePropertyValueData).DateTimeValueData);
        }

        /// <summary>
        /// Перевести дату-время в Api data
        /// </summary>
        public ApiPropValueData DateTimeToData(System.DateTime value, bool useTime)
        {
            return DateTimeToData(CreateDateTimePropertyValueData(value, useTime));
        }

        /// <summary>
        /// Получить значение по умолчанию 
        /// </summary>
        public override IPropertyValueData GetDefaultPropertyValueData()
        {
            // The default is today's local date at midnight with UseTime false, so it changes from
            // day to day.
            return new DateTimePropertyValueData(this, System.DateTime.Now.Date, false);
        }

        /// <summary>
        /// Получить данные значения свойства
        /// </summary>
        public override IPropertyValueData ToApiPropValueDataDeserializeInternal(object propertyValue)
        {
            // Deserialised values always have UseTime set to false, so any time flag does not
            // survive this path.
            return CreateDateTimePropertyValueData((System.DateTime)propertyValue, false);
        }
    }
}
