namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Элемент экземпляра бизнес-процесса
    /// </summary>
    public interface IBusinessProcessItem : IApiObject
    {
        /// <summary>
        /// Дорожка, в которой находится данный элемент
        /// </summary>
        ILane Lane { get; }

        /// <summary>
        /// Экземпляр бизнес-процесса, которому принадлежит данный элемент
        /// </summary>
        IBusinessProcess BusinessProcess { get; }

        /// <summary>
        /// Элемент определения бизнес-процесса, с которым сопоставлен данный элемент
        /// </summary>
        IBusinessProcessItemDefinition Definition { get; }

        /// <summary>
        /// Коллекция последующих элементов экземпляра
        /// </summary>
        IApiReadOnlyCollection<IBusinessProcessItem> NextNodes { get; }

        /// <summary>
        /// Добавить последующий элемент экземпляра
        /// </summary>
        /// <param name="nextNode">Последующий элемент экземпляра</param>
        void AddNextNode(IBusinessProcessItem nextNode);
    }
}
