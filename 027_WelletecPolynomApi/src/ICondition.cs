namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Условие, проверяющее значения свойств объекта
    /// </summary>
    public interface ICondition : IDeleteableApiObject, IPropertyOwnerScope
    {
        // Read by the application server on its in-process objects (the wrapper member of the same name).
        global::System.Guid Id { get => throw new NotSupportedException(); }
        /// <summary>
        /// Флаг, указывающий применять ли условие
        /// </summary>
        bool Enabled { get; set; }
    }
}
