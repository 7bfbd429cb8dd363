using System;
using System.Linq;
using Welletec.Polynom.Common.Extensions;

namespace Welletec.Polynom.Common.Values.Raw
{
    /// <summary>
    /// Набор свойств и методов для значений типа бинарных значений
    /// </summary>
    public static class RawValueTools
    {
        /// <summary>
        /// Сравнивает двоичные значения на равенство
        /// </summary>
        /// <param name="left">Значение слева</param>
        /// <param name="right">Значение справа</param>
        /// <returns><c>true</c> - если <c>left</c> равно <c>right</c>, иначе - false</returns>
        public static bool Equal(IRawValue left, IRawValue right)
        {
            // If either value is null, the values are equal only when both are null.
            if (left.Value == null || right.Value == null)
            {
                return left.Value == right.Value;   
            }
            // Size is checked first as a cheap early exit before comparing bytes.
            return left.Size == right.Size && left.Value.SequenceEqual(right.Value);
        }

        /// <summary>
        /// Сравнивает две бинарные реквизиты - сравнение размеров бинарных реквизитов
        /// </summary>
        /// <param name="left">Первый реквизит для сравнения</param>
        /// <param name="right">Второй реквизит для сравнения</param>
        /// <returns>меньше нуля, если left &lt; right, больше нуля, если left &gt; right</returns>
        public static int Compare(IRawValue left, IRawValue right)
        {
            // Сортируем по размерам
            return left.Size.CompareTo(right.Size);
        }

        /// <summary>
        /// Возвращает массив байтов, соответствующий двоичному значению
        /// </summary>
        /// <param name="rawValue">Данные для формирования массива байтов</param>
        /// <returns>Массив байтов, соответствующий двоичному значению</returns>
        public static byte[] GetBytes(IRawValue rawValue)
        {
            // The stored array is returned as is, not a copy.
            return rawValue.Value;
        }
    }
}
