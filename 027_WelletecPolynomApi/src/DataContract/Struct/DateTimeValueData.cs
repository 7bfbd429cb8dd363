using System;

namespace Welletec.Polynom.Api.DataContract.Struct
{
    /// <summary>
    /// Date value as read from a property; UseTime tells whether a time part is present.
    /// </summary>
    public struct DateTimeValueData
    {
        public DateTime Value;

        /// <summary>
        /// При чтении свойства с типом DateTime, указывает присутствует или нету значение даты и времени
        /// </summary>
        public bool UseTime;
    }
}
