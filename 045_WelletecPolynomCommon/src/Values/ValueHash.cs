using System;
using Welletec.Polynom.Common.Hashes;

namespace Welletec.Polynom.Common.Values
{
    /// <summary>
    /// Компактный класс для хранения hash-значения и signature-значения
    /// <remarks>
    /// <p>Данный класс предназначен для хранения и расчета значения класса <see cref="IAbstractValue"/></p>
    /// <p>
    ///  Hash-значение – это быстро рассчитываемый индикатор того, что значения равны
    ///  Signature-значение – это быстро рассчитываемый 128-разрядный индикатор
    /// </p>
    /// </remarks>
    /// </summary>
    public struct ValueHash : IEquatable<ValueHash>
    {
        /// <summary>
        /// Hash код
        /// </summary>
        public readonly int Hash;

        /// <summary>
        /// Инициализирует новый экземпляр <see cref="ValueHash"/> структуры.
        /// </summary>
        /// <param name="hash">Hash-код данных значения</param>
        /// <param name="signature">Signature-код данных значения</param>
        public ValueHash(int hash, System.Guid signature)
        {
            this.Hash = hash;
            Signature = signature;
        }

        /// <summary>
        /// Signature значения
        /// </summary>
        public readonly System.Guid Signature;

        /// <summary>
        /// Пустой хэш
        /// </summary>
        public static ValueHash EmptyHash = new ValueHash(0, System.Guid.Empty);

        /// <summary>
        /// Сравнивает хэши
        /// </summary>
        /// <param name="other">Хэш для сравнения</param>
        /// <returns>Возвращает значение, указывающее, эквиваленты ли объекты</returns>
        public bool Equals(ValueHash other)
        {
            // Both the 32-bit hash and the 128-bit signature must match; the hash alone is only a
            // quick hint.
            return this.Hash == other.Hash && Signature == other.Signature;
        }

        /// <summary>
        /// Возвращает hash-код для значения
        /// </summary>
        /// <returns>Hash-код для значения</returns>
        public override int GetHashCode()
        {
            // Only Hash feeds GetHashCode, which keeps it consistent with Equals because equal
            // values have equal Hash.
            return this.Hash;
        }

        /// <summary>
        /// Вычисляет хэш от последовательности байтов
        /// </summary>
        /// <param name="bytes">Последовательность байтов</param>
        /// <returns>Хэш от последовательности байтов</returns>
        public static ValueHash Create(byte[] bytes)
        {
            // A null byte array maps to EmptyHash, so it cannot be told apart from any input whose
            // hash and signature are both zero.
            if (bytes == null) return EmptyHash;
            // The FNV-1a hash is the cheap first check and the MD5 Guid is the 128-bit signature.
            return new ValueHash(Fnv1A.ComputeHash32(bytes), FastMd5.CalculateToGuid(bytes));
        }
    }
}
