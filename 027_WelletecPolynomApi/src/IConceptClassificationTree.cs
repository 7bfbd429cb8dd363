namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Дерево понятий классификации
    /// </summary>
    public interface IConceptClassificationTree : ITree
    {
        /// <summary>
        /// Настройки дерева понятий классификации
        /// </summary>
        ConceptClassificationTreeOptions Options { get; }
    }
}
