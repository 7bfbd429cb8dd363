/*
 * String comparison operations numbered 1 to 17, plus Iso13399 at 13399 and the null and any
 * markers at 1024 and 1025, all of which lie outside the main run.
 */
namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common
{
    public enum StringBasedComparisonOperation : uint
    {
        None = 0,
        Equal = 1,
        NotEqual = 2,
        Contains = 3,
        NotContains = 4,
        IsContained = 5,
        IsNotContained = 6,
        StartsWith = 7,
        EndsWith = 8,
        Match = 9,
        // Operations the properties wrapper's string search uses.
        Like = 10,
        MatchNot = 11,
        NotLike = 12,
        /// <summary>
        /// IsNull (13) is a separate member from NullValue (1024), so the two values are not
        /// interchangeable.
        /// </summary>
        IsNull = 13,
        IsNullOrEmpty = 14,
        IsUnassigned = 15,
        SetContains = 16,
        SetContainsAll = 17,
        Iso13399 = 13399,
        NullValue = 1024,
        AnyValue = 1025
    }
}
