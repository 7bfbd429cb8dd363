/*
 * Comparison category for property values, numbered 0 to 10, with None as the default zero value.
 */
namespace Welletec.Polynom.Web.Api.Data.Interfaces.Enums
{
    public enum PropertyMixedComparisonType
    {
        None = 0,
        Binary = 1,
        BooleanBased = 2,
        Color = 3,
        DateTime = 4,
        TextBased = 5, 
        Image = 6,
        Numeric = 7,
        Optical = 8,
        Guid = 9,
        Table = 10,
    }
}
