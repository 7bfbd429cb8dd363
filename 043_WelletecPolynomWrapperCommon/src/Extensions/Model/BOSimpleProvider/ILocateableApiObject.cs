namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider
{
    /// <summary>
    /// Любой локируемы объект
    /// </summary>
    public interface ILocateableApiObject : IAbleToHaveId, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable
    {
       /// <summary>
       /// Динамическя информация об объекте
       /// </summary>
        LocationableObjectInfo LocationableObjectInfo { get; }
        /// <summary>
        /// Положение по умолчанию
        /// </summary>
        /// <returns></returns>
        string GetDefaultLocation();
    }

    /// <summary>
    /// Класс-поведение, позволяющий получать ссылку (<see cref="Location"/>) на объекты моделей, которые имеют интерфейс <see cref="ILocateableApiObject"/>
    /// </summary>
    public interface ILocateableApiObjectBehavior
    {
        /// <summary>
        /// Положение по умолчанию
        /// </summary>
        /// <returns></returns>
        string GetDefaultLocation();
    }
}
