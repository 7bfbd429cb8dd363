namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Операции сравнения множеств
    /// </summary>
    public enum SetCompareOperation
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
        /// Параметр не задан
        /// </summary>
        NullValue = 256,
        /// <summary>
        /// Любое значение
        /// </summary>
        AnyValue
    }
}
