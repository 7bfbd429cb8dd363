namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Экземпляр бизнес-процесса
    /// </summary>
    public interface IBusinessProcess : IApiObject
    {
        /// <summary>
        /// Контекст бизнес-процесса
        /// </summary>
        IBusinessProcessContext Context { get; }

        /// <summary>
        /// Начальное событие
        /// </summary>
        IStartEvent StartEvent { get; }

        /// <summary>
        /// Конечное событие
        /// </summary>
        IFinishEvent FinishEvent { get; }

        /// <summary>
        /// Текущий узел
        /// </summary>
        IBusinessProcessItem CurrentNode { get; set; }

        /// <summary>
        /// Коллекция дорожек
        /// </summary>
        IApiReadOnlyCollection<ILane> Lanes { get; }
    }
}
