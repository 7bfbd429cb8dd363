/*
 * Page element kinds numbered 1 to 4. There is no zero member, so the default value has no name.
 */
namespace Welletec.Reports
{
    public enum PageElementType
    {
        Line = 1,
        Rectangle = 2,
        Table = 3,
        OutputArea = 4
    }
}
