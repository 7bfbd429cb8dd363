namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.EnumWithDescription
{
    /// <summary>
    /// Same values as the numeric form, so casting keeps its meaning.
    /// </summary>
    public enum EnumIntComparisonOperation : uint
    {
        None = 0,
        Equal = 1,
        NotEqual = 2,
        Greater = 5,
        LessOrEqual = 4,
        Less = 3,
        GreaterOrEqual = 6,
        Contains = 7,
        NotContains = 8,
        IsContained = 9,
        IsNotContained = 10,
        // A range of values that shares / shares no item with the enumeration.
        Intersects = 11,
        NotIntersects = 12,
        NullValue = 1024,
        AnyValue = 1025
    }
}
