using System.IO;
using System.Linq;
using System.Text;
using Welletec.Polynom.Common.Extensions;

namespace Welletec.Polynom.Common.Values.SetValue
{
    /// <summary>
    /// Класс с набором свойств и методов для работы на уровне перечисления множества
    /// </summary>
    public static class SetValueTools
    {
        /// <summary>
        /// Сравнивает перечисления множества на равенство
        /// </summary>
        /// <param name="left">Значение слева</param>
        /// <param name="right">Значение справа</param>
        /// <returns><c>true</c> - если <c>left</c> равно <c>right</c>, иначе - false</returns>
        public static bool Equal(ISetValue left, ISetValue right)
        {
            // Equal counts plus every left item having a match on the right is not the same as set
            // equality when duplicates exist, for example {a,a,b} against {a,b,b}.
            if (left.SetItems.Count != right.SetItems.Count)
            {
                return false;
            }
            return left.SetItems.All(item => right.SetItems.Any(t => string.Equals(item.Value, t.Value, System.StringComparison.CurrentCulture)));
        }

        /// <summary>
        /// Сравнивает перечисления множества
        /// </summary>
        /// <param name="left">Значение слева</param>
        /// <param name="right">Значение справа</param>
        /// <returns>меньше нуля, если left &lt; right, больше нуля, если left &gt; right</returns>
        public static int Compare(ISetValue left, ISetValue right)
        {
            // Sets are ordered first by item count, then by their sorted items one by one.
            var result = left.SetItems.Count.CompareTo(right.SetItems.Count);
            if (result != 0)
            {
                return result;
            }
            // Sorting uses the default string comparer, while the items are compared with
            // CurrentCulture.
            var leftValue = left.SetItems.OrderBy(t=>t.Value).ToArray();
            var rightValue = right.SetItems.OrderBy(t => t.Value).ToArray();
            for (var i = 0; i < left.SetItems.Count; i++)
            {
                result = string.Compare(leftValue[i].Value, rightValue[i].Value, System.StringComparison.CurrentCulture);
                if (result != 0)
                {
                    return result;
                }
            }
            return 0;
        }

        /// <summary>
        /// Возвращает массив байтов, соответствующий значению множества
        /// </summary>
        /// <param name="setValue">Данные для формирования массива байтов</param>
        /// <returns>Массив байтов, соответствующий значению множества</returns>
        public static byte[] GetBytes(ISetValue setValue)
        {
            using (var stream = new MemoryStream())
            {
                var setItems = setValue.SetItems;
                // Items are sorted so that the fingerprint does not depend on their order.
                foreach (var setItem in setItems.OrderBy(item=>item.Value))
                {
                    var enumValue = setItem.Value;
                    if (enumValue != null)
                    {
                        // Values are concatenated with no separator, so {"ab","c"} and {"a","bc"}
                        // give the same bytes.
                        stream.WriteBytes(Encoding.UTF8.GetBytes(enumValue));
                    }
                }
                return stream.ToArray();
            }
        }
    }
}
