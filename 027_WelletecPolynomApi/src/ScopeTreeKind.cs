namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Тип дерева областей
    /// </summary>
    public enum ScopeTreeKind
    {
        /// <summary>
        /// Определен в запросе
        /// </summary>
        None,

        /// <summary>
        /// Обобщенное дерево программы
        /// </summary>
        ManagedScopes,

        /// <summary>
        /// Дерево концепторов
        /// </summary>
        Concepts,

        /// <summary>
        /// Дерево связей к объектам БД
        /// </summary>
        References,

    }
}
