using System.Collections.Generic;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model
{
    /// <summary>
    /// Коллекция моделей.
    /// </summary>
    public interface IModelCollection<out T> : IReadOnlyCollection<T>, IModelCollection
    {
        /// <summary>
        /// Получить диапазон.
        /// </summary>
        IReadOnlyList<T> GetRange(int index, int count);

        /// <summary>
        /// Число элементов (одно имя для обеих базовых коллекций).
        /// </summary>
        new int Count { get; }
    }
}
