namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing
{
    /// <summary>
    /// Варианты статистической информации при удалении.
    /// </summary>
    public enum ConceptPropertySourceDeleteStatisticItem : uint
    {
        /// <summary>
        /// Элемента, который имеет достоинство понятия.
        /// </summary>
        ElementsWillLoseProperty = 0,

        /// <summary>
        /// Понятий, содержащих данный объект.
        /// </summary>
        ConceptsContainsThis = 1,
    }
}
