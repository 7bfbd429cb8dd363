using System.Drawing;
using Welletec.Polynom.Common.Values;

namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Данные свойства, имеющего цветовое значение
    /// </summary>
    public interface IColorPropertyValueData : IPropertyValueData, Common.Values.Color.IColorValue
    {
        /// <summary>
        /// Цвет
        /// </summary>
        Color Color { get; }
    }
}
