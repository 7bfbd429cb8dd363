/*
 * Text alignment codes, where Right is 1 and Center is 2.
 */
namespace Welletec.Reports;

public enum TextAlignment
{
    Left = 0, 
    Right = 1, 
    Center = 2
}
