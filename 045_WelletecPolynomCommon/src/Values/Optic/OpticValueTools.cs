using System;
using System.IO;
using Welletec.Polynom.Common.Extensions;

namespace Welletec.Polynom.Common.Values.Optic
{
    /// <summary>
    /// Equality, ordering and bytes for optical values over six components in a fixed order.
    /// </summary>
    public static class OpticValueTools
    {
        /// <summary>
        /// Сравнивает значения на равенство
        /// </summary>
        /// <param name="left">Значение слева</param>
        /// <param name="right">Значение справа</param>
        /// <returns><c>true</c> - если <c>left</c> равно <c>right</c>, иначе - false</returns>
        public static bool Equal(IOpticValue left, IOpticValue right)
        {
            // Exact == comparison is used, so a NaN component makes the values unequal even to
            // themselves.
            return left.Ambient == right.Ambient
               && left.Diffuse == right.Diffuse
               && left.Emission == right.Emission
               && left.Shininess == right.Shininess
               && left.Specularity == right.Specularity
               && left.Transparency == right.Transparency;    
        }

        /// <summary>
        /// Сравнивает значения
        /// </summary>
        /// <param name="left">Значение слева</param>
        /// <param name="right">Значение справа</param>
        /// <returns>меньше нуля, если left &lt; right, больше нуля, если left &gt; right</returns>
        public static int Compare(IOpticValue left, IOpticValue right)
        {
            // The order is lexicographic over Ambient, Diffuse, Emission, Shininess, Specularity
            // and Transparency; changing it changes sort results.
            if (left.Ambient < right.Ambient)
            {
                return -1; //left < right
            }
            if (left.Ambient > right.Ambient)
            {
                return 1; //left > right
            }
            if (left.Diffuse < right.Diffuse)
            {
                return -1; //left < right
            }
            if (left.Diffuse > right.Diffuse)
            {
                return 1; //left > right
            }
            if (left.Emission < right.Emission)
            {
                return -1; //left < right
            }
            if (left.Emission > right.Emission)
            {
                return 1; //left > right
            }
            if (left.Shininess < right.Shininess)
            {
                return -1; //left < right
            }
            if (left.Shininess > right.Shininess)
            {
                return 1; //left > right
            }
            if (left.Specularity < right.Specularity)
            {
                return -1; //left < right
            }
            if (left.Specularity > right.Specularity)
            {
                return 1; //left > right
            }
            if (left.Transparency < right.Transparency)
            {
                return -1; //left < right
            }
            if (left.Transparency > right.Transparency)
            {
                return 1; //left > right
            }
            return 0; //left == right
        }

        /// <summary>
        /// Возвращает массив байтов, соответствующий двоичному значению
        /// </summary>
        /// <param name="opticValue">Данные для формирования массива байтов</param>
        /// <returns>Массив байтов, соответствующий двоичному значению</returns>
        public static byte[] GetBytes(IOpticValue opticValue)
        {
            using (var stream = new MemoryStream())
            {
                // The fields are written in the same order that Compare uses; changing the order
                // changes every fingerprint.
                stream.WriteBytes(BitConverter.GetBytes(opticValue.Ambient));
                stream.WriteBytes(BitConverter.GetBytes(opticValue.Diffuse));
                stream.WriteBytes(BitConverter.GetBytes(opticValue.Emission));
                stream.WriteBytes(BitConverter.GetBytes(opticValue.Shininess));
                stream.WriteBytes(BitConverter.GetBytes(opticValue.Specularity));
                stream.WriteBytes(BitConverter.GetBytes(opticValue.Transparency));
                return stream.ToArray();
            }
        }
    }
}
