namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Условие, проверяющее значения свойств объекта
    /// </summary>
    public interface ICondition : IDeleteableApiObject, IPropertyOwnerScope
    {
        /// <summary>
        /// Флаг, указывающий применять ли условие
        /// </summary>
        bool Enabled { get; set; }
    }
}
