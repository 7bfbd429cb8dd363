namespace Welletec.Polynom.Web.Api.Data.Classification;

/// <summary>
/// How a value is evaluated; None means not set.
/// </summary>
public enum EvaluationMode
{
    /// <summary>
    /// Не задано.
    /// </summary>
    None = 0,
    /// <summary>
    /// Одиночное значение.
    /// </summary>
    Single = 1,
    /// <summary>
    /// Групповое значение.
    /// </summary>
    Group = 2
}
