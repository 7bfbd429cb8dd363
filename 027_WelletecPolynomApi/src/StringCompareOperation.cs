namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Операции сравнения строкового параметра
    /// </summary>
    public enum StringCompareOperation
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
        /// Начинается с
        /// </summary>
        StartsWith,
        /// <summary>
        /// Заканчивается
        /// </summary>
        EndsWith,
        /// <summary>
        /// Соответствует маске
        /// </summary>
        Match,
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
