/*
 * Lists the shapes a tagged-text decorator can take; Rectangle is value 0 and so is the default.
 */
namespace Welletec
{
    public enum TaggedTextDecoratorShape
    {
        Rectangle,
        Circle,
        SquareRoot,
        Arc,
        Roughness,
        LeftTriangleRectangle,
        RightTriangleRectangle,
        Unbreakable,
        Padding,
        Bottom,
    }
}
