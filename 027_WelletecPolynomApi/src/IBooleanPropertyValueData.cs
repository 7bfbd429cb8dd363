using Welletec.Polynom.Common.Values;

namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Данные свойства, имеющего логическое значение
    /// </summary>
    public interface IBooleanPropertyValueData : IPropertyValueData, Common.Values.Boolean.IBooleanValue
    {
        /// <summary>
        /// Значение свойства
        /// </summary>
        bool Value { get; }
    }
}
