using Welletec.Polynom.Common.Values;
using System;

namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Данные свойства, имеющего значение даты и времени
    /// </summary>
    public interface IDateTimePropertyValueData : IPropertyValueData, Common.Values.DateTime.IDateTimeValue
    {
        /// <summary>
        /// Значение свойства
        /// </summary>
        DateTime Value { get; }

        /// <summary>
        /// Нужно ли сохранять время
        /// </summary>
        /// <remarks>Если значение равно <see langword="false"/>, то полученное свойство может иметь дату и время, включая время "00:00:00"</remarks>
        bool UseTime { get; }
    }
}
