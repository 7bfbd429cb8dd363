namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Условие сравнения
    /// </summary>
    public interface IComparingCondition : IAbleToHaveName
    {
        /// <summary>
        /// Определение сравнения
        /// </summary>
        IComparingConditionDefinition ComparingConditionDefinition { get; }

        /// <summary>
        /// Конец определения условия сравнения
        /// </summary>
        IComparingConditionDefinitionEnd ComparingConditionDefinitionEnd { get; }

        /// <summary>
        /// Флаг включения условия сравнения
        /// </summary>
        bool IsEnabled { get; set; }

        /// <summary>
        /// Флаг обязательности совпадения 
        /// </summary>
        bool IsMandatory { get; }
    }
}
