namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Условие применимости
    /// </summary>
    public interface ICompatibilityCondition : ICondition, IPropertyOwnerScope
    {
        /// <summary>
        /// Определение конца связи
        /// </summary>
        ILinkDefinitionEnd LinkDefinitionEnd { get; }

        /// <summary>
        /// Коллекция условий сравнения
        /// </summary>
        IApiReadOnlyCollection<IComparingCondition> ComparingConditions { get; }
    }
}
