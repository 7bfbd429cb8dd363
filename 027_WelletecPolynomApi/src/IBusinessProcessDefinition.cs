namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Бизнес-процесс
    /// </summary>
    public interface IBusinessProcessDefinition : IApiObject
    {
        /// <summary>
        /// Начальное событие
        /// </summary>
        IStartEventDefinition StartEvent { get; }

        /// <summary>
        /// Конечное событие
        /// </summary>
        IFinishEventDefinition FinishEvent { get; }

        /// <summary>
        /// Коллекция дорожек
        /// </summary>
        IApiReadOnlyCollection<ILaneDefinition> Lanes { get; }
    }
}
