using System;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.Numerators
{
    /// <summary>
    /// Обертка и владелец данных типа <see cref="INumeratorData"/> 
    /// </summary>
    public interface INumerator: IAbleToHaveId, IModelObject
    {
        /// <summary>
        /// Данные этого объекта
        /// </summary>
        INumeratorData Data { get; }
        /// <summary>
        /// Владелец нумератора
        /// </summary>
        INumeratorOwner Owner { get; }
        /// <summary>
        /// Значение счетчика порядкового номера
        /// </summary>
        ulong Counter { get; }
        /// <summary>
        /// Начальное значение для сброса счетчика
        /// </summary>
        ulong CounterStartNumber { get; set; }
        /// <summary>
        /// Шаблон кода
        /// </summary>
        string NumberTemplate { get; set; }
        /// <summary>
        /// Создает новый порядковый номер на основе популярных готовых шаблонов и аргументов в фигурных скобках, встречающихся в этих шаблонах
        /// </summary>
        /// <param name="dateOfCreation"></param>
        /// <returns></returns>
        string GenerateNewNumberAndUpdateCounter(DateTime dateOfCreation);
        /// <summary>
        /// Обнуляет счетчик (присваивает ему начальное значение).
        /// </summary>
        void ResetCounter();
    }
}
