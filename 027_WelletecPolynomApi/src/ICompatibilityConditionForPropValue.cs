namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Условие применимости для значения свойства
    /// </summary>
    public interface ICompatibilityConditionForPropValue : ICompatibilityCondition, ISinglePropertyValueOwner
    {
        /// <summary>
        /// Коллекция условия сравнения со значением свойства
        /// </summary>
        IApiReadOnlyCollection<IComparingConditionForPropValue> ComparingConditions { get; }
    }
}
