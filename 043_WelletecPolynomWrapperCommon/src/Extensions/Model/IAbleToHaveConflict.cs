namespace Welletec.Polynom.Wrapper.Common.Extensions.Model
{
    /// <summary>
    /// Имеет конфликтующие версии.
    /// </summary>
    public interface IAbleToHaveConflict
    {
        /// <summary>
        /// Объект конфликтующей версии.
        /// </summary>
        IAbleToHaveConflictData AbleToHaveConflictData { get; }

        /// <summary>
        /// Признак наличия неразрешенного конфликта.
        /// </summary>
        bool IsThereConflict();
    }
}
