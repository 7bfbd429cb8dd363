/*
 * A value holding a color. System.Drawing.Color is fully named because the enclosing namespace is
 * also called Color.
 */
using System.Drawing;

namespace Welletec.Polynom.Common.Values.Color
{
    public interface IColorValue : IAbstractValue
    {
        System.Drawing.Color Color { get; }

    }
}
