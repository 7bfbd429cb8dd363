namespace Welletec.Polynom.Engine.Orm.Enums
{
    /// <summary>
    /// Состояния реляционных элементов
    /// </summary>
    public enum RelationalElementState
    {
        New,            // Новый элемент
        Normal,         // Неизмененный элемент
        Changed,        // Измененный элемент
        Removed,        // Удаленный элемент
        /// <summary>
        /// Disconnected means detached from its parent, which differs from Removed.
        /// </summary>
        Disconnected,   // Элемент, отвязанный от родителя
    }
}
