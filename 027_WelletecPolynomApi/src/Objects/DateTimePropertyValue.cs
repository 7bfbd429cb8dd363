/*
 * Represents a stored date-and-time property value. Its Value and UseTime are fetched through
 * RequestData into private fields and filled by SetValue when the base class passes them by index.
 * The same two members drive conversion to DateTimePropertyValueData and byte serialization. They
 * also feed the equality and ordering hooks, which delegate to DateTimePropertyValueData.EqualData
 * and DateTimeValueTools.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Common.Values.DateTime;
using System;

namespace Welletec.Polynom.Api.Objects
{
    /// <summary>
    /// Значение свойства типа "дата и время"
    /// </summary>
    internal class DateTimePropertyValue : PropertyValue, IDateTimePropertyValue, IEquatable<DateTimePropertyValue>
    {
        /// <summary>
        /// Создать экземпляр объекта
        /// </summary>
        public DateTimePropertyValue(ApiObjectMeta apiObjectMeta, int objectId)
            : base(apiObjectMeta, objectId)
        {
        }

        System.DateTime _value;

        /// <summary>
        /// Значение
        /// </summary>
        public System.DateTime Value => RequestData(Meta.DateTimePropertyValue.Value, ref _value);

        bool _useTime;

        /// <summary>
        /// Использовать время
        /// </summary>
        public bool UseTime => RequestData(Meta.DateTimePropertyValue.UseTime, ref _useTime);

        /// <summary>
        /// Создать данные значения свойства 
        /// </summary>
        public override IPropertyValueData ToValueData()
        {
            // Reads through the Value and UseTime getters rather than the fields, so both go
            // through RequestData before the data object is built.
            return new DateTimePropertyValueData(Definition, Value, UseTime);
        }

        /// <summary>
        /// Обработать кастомное свойство
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;

            if (Meta.DateTimePropertyValue.Value.Match(index))
            {
                _value = (System.DateTime)value;
                return true;
            }
            if (Meta.DateTimePropertyValue.UseTime.Match(index))
            {
                _useTime = (bool)value;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Получить байты
        /// </summary>
        public override byte[] ToBytes()
        {
            return DateTimeValueTools.GetBytes(this);
        }

        /// <summary>
        /// Равно
        /// </summary>
        public bool Equals(DateTimePropertyValue other)
        {
            // A null argument returns false before EqualData is reached.
            return other != null && DateTimePropertyValueData.EqualData(this, other);
        }

        /// <summary>
        /// Внутренняя проверка на равенство
        /// </summary>
        protected override bool InnerEquals(IPropertyValueData other)
        {
            // The as cast turns data of another property type into null, which is passed on to
            // EqualData unchanged.
            return DateTimePropertyValueData.EqualData(this, other as IDateTimePropertyValueData);
        }

        /// <summary>
        /// Внутреннее сравнение
        /// </summary>
        protected override int InnerCompare(object other)
        {
            // Here the cast is direct, so a non-null argument that is not an IDateTimeValue throws
            // InvalidCastException instead of comparing as different.
            return DateTimeValueTools.Compare(this, (IDateTimeValue)other);
        }
    }
}
