/*
 * Vertical alignment codes in order, from Top as 0 to Stretch as 3.
 */
namespace Welletec.Reports
{
    public enum VerticalAlignment
    {
        Top = 0, 
        Center = 1, 
        Bottom = 2, 
        Stretch = 3
    }
}
