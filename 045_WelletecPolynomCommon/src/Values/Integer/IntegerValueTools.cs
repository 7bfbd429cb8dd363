using System;

namespace Welletec.Polynom.Common.Values.Integer
{
    /// <summary>
    /// Equality, ordering and bytes for integer values.
    /// </summary>
    public static class IntegerValueTools
    {
        /// <summary>
        /// Сравнивает целочисленные значения на равенство
        /// </summary>
        /// <param name="left">Значение слева</param>
        /// <param name="right">Значение справа</param>
        /// <returns><c>true</c> - если <c>left</c> равно <c>right</c>, иначе - false</returns>
        public static bool Equal(IIntegerValue left, IIntegerValue right)
            => left.Value == right.Value;

        /// <summary>
        /// Сравнивает целочисленные значения
        /// </summary>
        /// <param name="left">Значение слева</param>
        /// <param name="right">Значение справа</param>
        /// <returns>меньше нуля, если left &lt; right, больше нуля, если left &gt; right</returns>
        public static int Compare(IIntegerValue left, IIntegerValue right)
            => left.Value.CompareTo(right.Value);

        /// <summary>
        /// Возвращает массив байтов, соответствующий целочисленному значению
        /// </summary>
        /// <param name="integerValue">Данные для формирования массива байтов</param>
        /// <returns>Массив байтов, соответствующий целочисленному значению</returns>
        public static byte[] GetBytes(IIntegerValue integerValue)
            => BitConverter.GetBytes(integerValue.Value);
    }
}
