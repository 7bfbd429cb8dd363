namespace Welletec.Common.Web;

/// <summary>
/// The type of parameter value.
/// </summary>
public enum ProfileParameterValueType
{
    /// <summary>
    /// The parameter contains a number of type Int32.
    /// </summary>
    [DisplayName(typeof(Resources), nameof(Resources.ValueType_Integer))]
    [Symbol('\uEBA6')]
    Int = 0,

    /// <summary>
    /// The parameter contains a number of type Int64.
    /// </summary>
    [DisplayName(typeof(Resources), nameof(Resources.ValueType_Long))]
    [Symbol('\uEBA6')]
    Long = 1,

    /// <summary>
    /// The parameter contains a number of type Double.
    /// </summary>
    [DisplayName(typeof(Resources), nameof(Resources.ValueType_Double))]
    [Symbol('\uEBA7')]
    Double = 2,

    /// <summary>
    /// The parameter contains a string.
    /// </summary>
    [DisplayName(typeof(Resources), nameof(Resources.ValueType_String))]
    [Symbol('\uE320')]
    String = 3,

    /// <summary>
    /// The parameter contains a binary data.
    /// </summary>
    [DisplayName(typeof(Resources), nameof(Resources.ValueType_Binary))]
    [Symbol('\uEBA8')]
    Binary = 4,
}
