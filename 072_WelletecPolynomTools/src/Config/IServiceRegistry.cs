namespace Welletec.Polynom.Tools.Config
{
    /// <summary>
    /// Реестр сервисов
    /// </summary>
    public interface IServiceRegistry : IEnumerable<IServiceConnection>
    {
        void Add(IServiceConfiguration service);

        void Update(IServiceConfiguration service);

        void Remove(Guid id);

        void Clear();

        bool Contains(Guid id);
    }
}
