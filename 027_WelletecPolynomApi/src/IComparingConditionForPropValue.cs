namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Условие сравнения со значением свойства
    /// </summary>
    public interface IComparingConditionForPropValue : IComparingCondition, ISinglePropertyValueOwner
    {
        /// <summary>
        /// Значение свойства
        /// </summary>
        IPropertyValue PropertyValue { get; }
    }
}
