namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Дерево классификации
    /// </summary>
    public interface IClassificationTree : ITree
    {
        /// <summary>
        /// Настройки дерева классификации
        /// </summary>
        ClassificationTreeOptions Options { get; }
    }
}
