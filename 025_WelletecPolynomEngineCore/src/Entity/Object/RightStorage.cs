using Welletec.Polynom.Engine.Concurrency.Package;
using System;

namespace Welletec.Polynom.Engine.Core.Entity.Object
{
    /// <summary>
    /// Хранит права.
    /// </summary>
    internal struct RightStorage
    {
        /// <summary>
        /// The lock object is shared by copies of the struct, but _right and CalculatedRights are
        /// not, so the instance must be kept in a field and not copied.
        /// </summary>
        private readonly object _lock;
        private Right _right;
        /// <summary>
        /// Создает новый экземпляр.
        /// </summary>
        public RightStorage()
        {
            CalculatedRights = false;
            _lock = new object();
            _right = default;
        }

        /// <summary>
        /// Возвращает значение, определяющее, были ли уже получены права.
        /// </summary>
        public bool CalculatedRights { get; private set; }
        /// <summary>
        /// Возвращает общие права.
        /// </summary>
        /// <param name="calculateRight">Метод.</param>
        public Right GetRight(Func<Right> calculateRight)
        {
            lock (_lock)
            {
                if (CalculatedRights)
                    return _right;

                CalculatedRights = true;
                // Full rights are put in place before the delegate runs, and CalculatedRights is
                // already true, so a nested call on the same thread during calculation gets full
                // rights instead of recursing.
                _right = new Right(true,true,true);
                // If calculateRight throws, CalculatedRights is cleared so the next call recomputes.
                try
                {
                    _right = calculateRight();
                }
                catch
                {
                    CalculatedRights = false;
                    _right = default;
                    throw;
                }
                return _right;
            }
        }

        /// <summary>
        /// Устанавливает общие права. Если права не автоматические, они считаются вычисленными.
        /// </summary>
        /// <param name="right">Права.</param>
        public void SetRight(Right right)
        {
            lock (_lock)
            {
                _right = right;
                // Auto rights do not mark the value as calculated, so the next GetRight still
                // calls the delegate and overwrites them.
                if (!_right.IsAuto)
                {
                    CalculatedRights = true;
                }
            }
        }

        /// <summary>
        /// Сбрасывает общие права.
        /// </summary>
        public void ResetRight()
        {
            // Only the flag is cleared; the old value stays until the next GetRight recomputes it.
            lock (_lock)
                CalculatedRights = false;
        }
    }
}
