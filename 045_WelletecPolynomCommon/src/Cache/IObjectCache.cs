using System;
using System.Collections.Generic;

namespace Welletec.Polynom.Common.Cache
{
    /// <summary>
    ///   Описывает главные методы каждого из кэширующихся объектов
    /// </summary>
    public interface IObjectCache<TKey, TObject> : IDisposable where TObject : class
    {
        /// <summary>
        ///   Задержка на получение указанного в настройках времени
        /// </summary>
        TimeSpan Delay { get; }

        /// <summary>
        ///   Количество ячеек в кэше
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Получение всех существующих объектов кеша, даже ожидающих уничтожения
        /// </summary>
        IDictionary<TKey, TObject> GetAllObjects();

        /// <summary>
        ///   Получает из коллекции объект с указанным ключом. 
        ///   Объект может оказаться равным null, что следует проверить перед использованием
        /// </summary>
        TObject Get(TKey key);

        /// <summary>
        /// Данный метод устарел, вместо него следует использовать Set(key, obj), который появился в версии 6.1.6. 
        /// В общем случае перевод на использование метода Set выглядит следующим образом:
        /// Замена строки:
        ///     cache.GetOrCreate(key, () => new MyObject(id));
        /// на:
        ///     if (!cache.TryGet(key, out var obj))
        ///         cache.Set(key, obj = new MyObject(id));
        /// или:
        ///     TObject obj = cache.SafeGet(t => t.Key == key, true);
        ///     if (obj == null)
        ///         cache.Set(key, obj = new MyObject());
        /// </summary>
        [Obsolete("Метод устарел, используйте метод Set() или комбинацию методов Get()/Set()")]
        TObject GetOrCreate(TKey key, Func<TObject> createFunc);

        /// <summary>
        /// Hands keys released since the last call, and still absent, to cleanAction, then empties
        /// the list. The action may run in parallel, and does nothing unless release tracking is
        /// enabled.
        /// </summary>
        void CleanUp(Action<TKey> cleanAction);

        /// <summary>
        ///   Удаляет все закэшированные объекты
        /// </summary>
        void Clear();

        /// <summary>
        /// Перевод всех объектов в кеше в слабые ссылки
        /// Если объект удерживается где-нибудь в приложении, он не будет удален сборщиком мусора, но произойдет удаление из ObjectCache
        /// Если объект не закреплен, он будет удален сборщиком мусора.
        /// </summary>
        void ClearHardReferences();

        /// <summary>
        ///   Удаляет закэшированный объект
        /// </summary>
        /// <param name="hard">Если true, ключ не запоминается как освобождённый</param>

        void Remove(TKey key, bool hard);

        /// <summary>
        ///   Заменяет или создает новую пару истинного ключа и привязанного к нему объекта
        /// </summary>
        void Reset(TKey key, TObject obj);

        /// <summary>
        /// Устанавливает объект для окончательного хранения в кэше. В случае обработки потомка TSoftReference срабатывает таймаут принудительной доустановки объекта в кэш
        /// После того, как объект будет находиться в кэше определённое (указанное в настройках) время, он будет удалён
        /// В случае, если объекту уже был сопоставлен какой-либо другой объект, до истечения его времени занесения в кэш,
        /// то значение будет проигнорировано, а будет возвращена ссылка на уже находившийся в кэше объект.
        /// </summary>
        TObject Set(TKey key, TObject obj);

        /// <summary>
        /// Включает проверку наличия ключа
        /// </summary>
        bool ContainsKey(TKey key);

        /// <summary>
        ///   Пытается получить объект с указанным ключом
        /// </summary>
        bool TryGet(TKey key, out TObject obj);
    }
}
