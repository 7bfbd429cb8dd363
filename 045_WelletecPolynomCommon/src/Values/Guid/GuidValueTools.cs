using System;

namespace Welletec.Polynom.Common.Values.Guid
{
    /// <summary>
    /// Equality, ordering and bytes for identifier values.
    /// </summary>
    public static class GuidValueTools
    {
        /// <summary>
        /// Сравнивает значения на равенство
        /// </summary>
        /// <param name="left">Значение слева</param>
        /// <param name="right">Значение справа</param>
        /// <returns><c>true</c> - если <c>left</c> равно <c>right</c>, иначе - false</returns>
        public static bool Equal(IGuidValue left, IGuidValue right)
            => left.Value == right.Value;

        /// <summary>
        /// Сравнивает значения идентификаторов
        /// </summary>
        /// <param name="left">Значение слева</param>
        /// <param name="right">Значение справа</param>
        /// <returns>меньше нуля, если left &lt; right, больше нуля, если left &gt; right</returns>
        public static int Compare(IGuidValue left, IGuidValue right)
        {
             // Guid.CompareTo orders by the internal field layout, not by the text form.
             return left.Value.CompareTo(right.Value);
        }

        /// <summary>
        /// Возвращает массив байтов, соответствующий значению идентификатора
        /// </summary>
        /// <param name="guidValue">Данные для формирования массива байтов</param>
        /// <returns>Массив байтов, соответствующий значению идентификатора</returns>
        public static byte[] GetBytes(IGuidValue guidValue)
            => guidValue.Value.ToByteArray();
    }
}
