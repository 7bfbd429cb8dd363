/*
 * Numbers the graphic element kinds from 1 to 9. MultiAnnotation shares 8 with Annotation, so the
 * two compare equal.
 */
namespace Welletec.Reports.DataModelsV7
{
    public enum GraphicElementType
    {
        Line = 1,
        Rect = 2,
        Table = 3,
        TextBlock = 4,
        Image = 5,
        TableCell = 6,
        SubstitutionsBlock = 7,
        Annotation = 8,
        Group = 9,

        MultiAnnotation = 8
    }
}
