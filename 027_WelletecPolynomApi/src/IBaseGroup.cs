using System.Collections.Generic;

namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Базовая группа
    /// </summary>
    public interface IBaseGroup : ILocateableApiObject, IAbleToHaveRtfDescription
    {
        /// <summary>
        /// Группа или каталог, владеющий группой верхнего уровня иерархии, который содержит данную группу
        /// </summary>
        IBaseGroup BaseParentGroup { get; }

        /// <summary>
        /// Получить путь в иерархии
        /// </summary>
        /// <returns>Путь в иерархии</returns>
        IReadOnlyList<IApiObject> GetPath();

        /// <summary>
        /// Создать таблицу
        /// </summary>
        /// <returns>Асинхронная операция, возвращающая таблицу</returns>
        IAsyncOperation<ITable> CreateTableAsync();
    }
}
