using System.Runtime.CompilerServices;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.Members
{
    /// <summary>
    /// Любой класс, значение с типом, динамически вычисляемым при ссылке на это значение
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface ICalculatedMember<T>
    {
        /// <summary>
        /// Динамически вычисляемое значение
        /// </summary>
        T Value { get; set; }
        /// <summary>
        /// Subscribes the value to its publishers so that their changes can recompute it.
        /// </summary>
        void SubscribeValue();
        /// <summary>
        /// Задать состояние объекта (значение) напрямую
        /// </summary>
        /// <param name="newValue">Новое значение</param>
        void SetValueDirect(T newValue);
        /// <summary>
        /// Raises the change notification for the value without changing it.
        /// </summary>
        void OnPropertyChanged();
        /// <summary>
        /// Обновить значение
        /// </summary>
        void Update(); 
    }
}
