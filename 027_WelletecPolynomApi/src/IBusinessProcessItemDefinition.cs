namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Элемент определения бизнес-процесса
    /// </summary>
    public interface IBusinessProcessItemDefinition : IApiObject
    {
        /// <summary>
        /// Дорожка, в которой находится данный элемент
        /// </summary>
        ILaneDefinition LaneDefinition { get; }

        /// <summary>
        /// Коллекция последующих элементов определения
        /// </summary>
        IApiReadOnlyCollection<IBusinessProcessItemDefinition> NextNodes { get; }
    }
}
