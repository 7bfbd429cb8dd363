namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Операции сравнения текстового параметра
    /// </summary>
    public enum TextBasedCompareOperation
    {
        /// <summary>
        /// Неопределённая
        /// </summary>
        None,
        /// <summary>
        /// Равно
        /// </summary>
        Equal,
        /// <summary>
        /// Не равно
        /// </summary>
        NotEqual,
        /// <summary>
        /// Содержит
        /// </summary>
        Contains,
        /// <summary>
        /// Не содержит
        /// </summary>
        NotContains,
        /// <summary>
        /// Содержится
        /// </summary>
        IsContained,
        /// <summary>
        /// Не содержится
        /// </summary>
        IsNotContained,
        /// <summary>
        /// Соответствует формату ISO 13399
        /// </summary>
        Iso13399 = 13399,
        /// <summary>
        /// Параметр не задан
        /// </summary>
        NullValue = 256,
        /// <summary>
        /// Любое значение
        /// </summary>
        AnyValue
    }
}
