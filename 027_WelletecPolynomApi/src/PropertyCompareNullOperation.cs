namespace Welletec.Polynom.Api
{
    /// <summary>
    /// The compare operations that need no operand, shared by every property type: the codes of
    /// NullValue and AnyValue in each type's compare operations.
    /// </summary>
    public enum PropertyCompareNullOperation
    {
        IsNull = 256,
        IsNotNull = 257
    }
}
