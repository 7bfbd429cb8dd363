namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Statistic
{
    /// <summary>
    /// Варианты статистической информации при удалении понятия.
    /// </summary>
    public enum ConceptDeleteStatisticItem : uint
    {
        /// <summary>
        /// Достоинства понятия.
        /// </summary>
        PropertiesOfTheConcept = 0,

        /// <summary>
        /// Достоинства, которые будут убраны у наследников.
        /// </summary>
        PropertiesThatChildConceptsWillLose = 1,

        /// <summary>
        /// Элемента, который имеет достоинство понятия.
        /// </summary>
        ElementsWillLoseProperty = 2,
    }
}
