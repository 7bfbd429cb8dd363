/*
 * Horizontal alignment codes, where Right is 1 and Center is 2.
 */
namespace Welletec.Reports
{
    public enum HorizontalAlignment
    {
        Left = 0,
        Center = 2,
        Right = 1,
        Stretch = 3
    }
}
