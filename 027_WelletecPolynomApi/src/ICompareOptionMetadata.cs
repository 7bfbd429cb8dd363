namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Метаинформация опций сравнения
    /// </summary>
    public interface ICompareOptionMetadata
    {
        /// <summary>
        /// Метаинформация операции сравнения
        /// </summary>
        ICompareOperationMetadata CompareOperationMetadata { get; }

        /// <summary>
        /// Код типа опции
        /// </summary>
        int Option { get; }

        /// <summary>
        /// Отображаемое имя типа опции
        /// </summary>
        string DisplayName { get; }
    }
}
