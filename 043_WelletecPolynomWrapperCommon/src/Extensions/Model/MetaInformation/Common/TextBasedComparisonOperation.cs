/*
 * Text comparison operations with an int base; the match and has families take 12 to 20, and
 * several names are aliases that share one value.
 */
namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common
{
    public enum TextBasedComparisonOperation
    {
        None = 0,
        Equal = 1,
        NotEqual = 2,
        Contains = 3,
        NotContains = 4,
        IsContained = 5,
        IsNotContained = 6,
        // Operations the properties wrapper's text, enum and set searches use.
        StartsWith = 7,
        EndsWith = 8,
        Match = 9,
        NotStartsWith = 10,
        NotEndsWith = 11,
        /// <summary>
        /// BeginWith, EndWith, NotBeginWith and NotEndWith alias the members above, so for example
        /// BeginWith equals StartsWith, which is 7, and a switch cannot list both names.
        /// </summary>
        BeginWith = StartsWith,
        EndWith = EndsWith,
        NotBeginWith = NotStartsWith,
        NotEndWith = NotEndsWith,
        MatchAll = 12,
        MatchAny = 13,
        MatchNot = 14,
        MatchNotAll = 15,
        MatchNotAny = 16,
        HasAny = 17,
        HasAnyWhole = 18,
        HasAll = 19,
        HasAllWhole = 20,
        Iso13399 = 13399,
        NullValue = 1024,
        AnyValue = 1025
    }
}
