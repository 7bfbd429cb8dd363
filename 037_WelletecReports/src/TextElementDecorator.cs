/*
 * Decoration kinds for a text element, numbered upward from None as 0.
 */
namespace Welletec.Reports;

public enum TextElementDecorator
{
    None,
    Rectangle,
    Circle,
    SquareRoot,
    Arc,
    Roughness,
    LeftTriangleRectangle,
    RightTriangleRectangle
}
