namespace Welletec.Collections
{
    /// <summary>
    /// Коллекции с уведомлениями об изменениях.
    /// </summary>
    internal class NamespaceDoc
    {
    }
}
