using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Коллекция, допускающая только чтение элементов
    /// </summary>
    /// <typeparam name="T">Тип элементов коллекции</typeparam>
    public interface IApiReadOnlyCollection<out T> : IApiEntity, IOrderedQueryable<T>, INotifyCollectionChanged, IReadOnlyCollection<T> where T : IApiObject
    {
        /// <summary>
        /// Получить диапазон элементов
        /// </summary>
        /// <param name="index">Первый индекс диапазона</param>
        /// <param name="count">Количество элементов диапазона</param>
        /// <returns>Диапазон элементов</returns>
        IReadOnlyList<T> GetRange(int index = 0, int count = int.MaxValue);
    }
}
