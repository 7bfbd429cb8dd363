using System;
using System.Collections;
using System.Collections.Generic;

namespace Welletec
{
    /// <summary>
    /// Интервал типа Char.
    /// </summary>
    public class CharRange : Range<Char>, IEnumerable<Char>
    {
        #region [ Constructors ]

        /// <summary>
        /// Инициализирует экземпляр класса.
        /// </summary>
        /// <param name="from">Начальное значение.</param>
        /// <param name="to">Конечное значение.</param>
        public CharRange(Char from, Char to)
            : base(from, to)
        {
        }

        /// <summary>
        /// Инициализирует экземпляр класса.
        /// </summary>
        /// <param name="source">Источник диапазона значений.</param>
        public CharRange(Range<Char> source)
            : base(source)
        {
        }

        #endregion

        #region [ Public members ]

        /// <summary>
        /// Возвращает количество элементов диапазона.
        /// </summary>
        /// <returns>Кол-во элементов диапазона.</returns>
        public Int32 Count
        {
            // Both ends count. Example: 'A' to 'C' gives 3; this assumes From is not after To.
            get { return To - From + 1; }
        }

        /// <summary>
        /// Вернуть перечислитель служащий для итерации элементов диапазона.
        /// </summary>
        /// <returns>Перечислитель элементов диапазона.</returns>
        public IEnumerator<Char> GetEnumerator()
        {
            // Steps one character at a time from From to To.
            return Iterate(item => (Char)(item + 1)).GetEnumerator();
        }

        #endregion

        #region [ IEnumerable implementation ]

        /// <summary>
        /// Вернуть перечислитель служащий для итерации элементов диапазона.
        /// </summary>
        /// <returns>Перечислитель элементов диапазона.</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return Iterate(item => (Char)(item + 1)).GetEnumerator();
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Characters appear as four hex digits. Example: 'A' to 'Z' gives "0041-005A", and one
        /// character gives "0041".
        /// </summary>
        public override string ToString()
        {
            return From == To
                       ? String.Format("{0:X4}", Convert.ToInt32(From))
                       : ToString('-', item => String.Format("{0:X4}", Convert.ToInt32(item)));
        }

        #endregion
    }
}
