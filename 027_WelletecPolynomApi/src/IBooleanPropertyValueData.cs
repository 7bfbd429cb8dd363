using Welletec.Polynom.Common.Values;

namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Данные свойства, имеющего логическое значение
    /// </summary>
    public interface IBooleanPropertyValueData : IPropertyValueData
    {
        /// <summary>
        /// Значение свойства
        /// </summary>
        bool Value { get; }
    }
}
