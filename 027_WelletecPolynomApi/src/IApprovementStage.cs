namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Этап согласования
    /// </summary>
    public interface IApprovementStage : IAccountableSecurityElementsContainerOwner, IAbleToHaveChangeableName, IDeleteableApiObject
    {
        /// <summary>
        /// Флаг доступности только для чтения
        /// </summary>
        bool IsReadOnly { get; }
    }
}
