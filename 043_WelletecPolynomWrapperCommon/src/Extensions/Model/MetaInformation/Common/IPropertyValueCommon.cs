using System;
using Welletec.Polynom.Common.Values;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common
{
    /// <summary>
    /// Интерфейс для значения свойства любого типа определения свойства
    /// </summary>
    public interface IPropertyValueCommon
    {
        /// <summary>
        /// Просто хэш
        /// </summary>
        int Hash { get; }
        /// <summary>
        /// Пригодно ли после применения определенной <paramref name="operation"/> с <paramref name="options"/>
        /// </summary>            
        bool Suited(int operation, int options, IPropertyValueCommon pattern);     
        /// <summary>
        /// Вычисляет различия между экземплярами
        /// </summary>
        int CompareTo(IPropertyValueCommon otherValue);
        /// <summary>
        /// Определяет, равен ли текущий объект другому объекту
        /// </summary>
        bool Equal(IPropertyValueCommon otherValue);
        /// <summary>
        /// Returns a Guid that identifies the value's signature. It is separate from Hash.
        /// </summary>
        Guid GetSignature();
    }
}
