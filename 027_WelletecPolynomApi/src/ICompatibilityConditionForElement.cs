namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Условие применимости для совместимых элементов
    /// </summary>
    public interface ICompatibilityConditionForElement : ICompatibilityCondition
    {
        /// <summary>
        /// Используемый в интерфейсе элемент, в информационной модели которого доступны свойства
        /// или <see langword="null"/>, если такого элемента нет
        /// </summary>
        /// <remarks>Если задается элемент, то его идентификатор должен содержать <see cref="ObjectVersion.Temp2"/></remarks>
        IElement Element { get; set; }
    }
}
