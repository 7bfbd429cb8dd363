using System;
using System.IO;
using System.Linq;
using Welletec.Polynom.Common.Extensions;

namespace Welletec.Polynom.Common.Values.Table
{
    /// <summary>
    /// Equality, ordering and byte fingerprints for table values.
    /// </summary>
    public static class TableValueTools
    {
        /// <summary>
        /// Сравнивает табличные значения на равенство
        /// </summary>
        /// <param name="left">Значение слева</param>
        /// <param name="right">Значение справа</param>
        /// <returns><c>true</c> - если <c>left</c> равно <c>right</c>, иначе - false</returns>
        public static bool Equal(ITableValue left, ITableValue right)
        {
            // Two null tables are equal, and a null table never equals a non-null one.
            if (left is null && right is null) return true;
            if (left is null) return false;
            if (right is null) return false;

            // Проверяем равенство колонок
            if (!ColumnsAreEqual(left, right))
            {
                return false;
            }

            // Проверяем равенство id строк
            if (!RowIdsAreEqual(left, right))
            {
                return false;
            }

            // Проверяем равенство значений в строках
            if (!ValuesAreEqual(left, right))
            {
                return false;
            }

            return true;
        }

        private static bool ColumnsAreEqual(ITableValue left, ITableValue right)
        {
            object[] leftColumns = left.Columns;
            object[] rightColumns = right.Columns;

            // Если обе коллекции равны null, считаем их равными
            if (leftColumns is null && rightColumns is null)
                return true;

            // Если одна из коллекций равна null, а другая нет, считаем их неравными
            if (leftColumns is null)
                return false;
            if (rightColumns is null)
                return false;

            // Проверяем равенство длин коллекций
            if (leftColumns.Length != rightColumns.Length)
                return false;

            var i = 0;

            // Проверяем равенство отдельных элементов
            foreach (object leftColumn in leftColumns)
            {
                var rightColumn = rightColumns[i];
                // Columns are compared with object.Equals, so an element's own Equals override
                // decides.
                if (!Equals(leftColumn, rightColumn))

                    return false;
                i++;
            }

            // Если все проверки прошли, коллекции равны
            return true;
        }

        private static bool RowIdsAreEqual(ITableValue left, ITableValue right)
        {
            var leftIds = left.RowIds;
            var rightIds = right.RowIds;

            // Если обе коллекции равны null, считаем их равными
            if (leftIds is null && rightIds is null)
                return true;

            // Если одна из коллекций равна null, а другая нет, считаем их неравными
            if (leftIds is null)
                return false;
            if (rightIds is null)
                return false;

            // Проверяем равенство длин коллекций
            if (leftIds.Count != rightIds.Count)
                return false;

            var i = 0;

            // Проверяем равенство отдельных элементов
            foreach (var leftColumn in leftIds)
            {
                var rightColumn = rightIds[i];
                // Row ids are matched by position, so the same ids in a different order make the
                // tables unequal.
                if (!Equals(leftColumn, rightColumn))

                    return false;
                i++;
            }

            // Если все проверки прошли, коллекции равны
            return true;
        }

        private static bool ValuesAreEqual(ITableValue left, ITableValue right)
        {
            var leftRows = left.Value;
            var rightRows = right.Value;

            // The same array instance, or two nulls, counts as equal without walking the rows.
            if (ReferenceEquals(leftRows, rightRows))
                return true;

            if (leftRows is null || rightRows is null)
                return false;

            if (leftRows.Length != rightRows.Length)
                return false;

            var i = 0;
            foreach (var leftColumn in leftRows)
            {
                var rightColumn = rightRows[i];
                if (!RowsAreEqual(leftColumn, rightColumn))

                    return false;
                i++;
            }

            // Если все проверки прошли, коллекции равны
            return true;
        }

        private static bool RowsAreEqual(IAbstractValue[] leftRow, IAbstractValue[] rightRow)
        {
            if (ReferenceEquals(leftRow, rightRow))
                return true;

            if (leftRow is null || rightRow is null)
                return false;

            if (leftRow.Length != rightRow.Length)
                return false;

            var i = 0;

            foreach (var leftColumn in leftRow)
            {
                var rightColumn = rightRow[i];
                // Cells are compared with object.Equals on IAbstractValue, so two null cells are
                // equal.
                if (!Equals(leftColumn, rightColumn))

                    return false;
                i++;
            }

            return true;
        }

        /// <summary>
        /// Сравнивает табличные значения
        /// <param name="left">Значение слева</param>
        /// <param name="right">Значение справа</param>
        /// <returns>меньше нуля, если left &lt; right, больше нуля, если left &gt; right</returns>
        /// </summary>
        public static int Compare(ITableValue left, ITableValue right)
        {
            // Tables with equal contents compare as 0.
            if (Equal(left, right))
            {
                return 0;
            }

            // Otherwise the order rests on the hash codes of the row arrays, not their contents, so
            // a result of 0 does not mean the tables are equal.
            if (left.Value.GetHashCode() > right.Value.GetHashCode())
            {
                return 1;
            }
            return left.Value.GetHashCode() < right.Value.GetHashCode() ? -1 : 0;
        }


        /// <summary>
        /// Возвращает массив байтов, соответствующий табличному значению
        /// </summary>
        /// <param name="tableValue">Значение</param>
        /// <returns>Массив байтов, соответствующий табличному значению</returns>
        public static byte[] GetBytes(ITableValue tableValue)
        {
            using (var stream = new MemoryStream())
            {
                // A null row makes this throw.
                foreach (var row in tableValue.Value)
                {
                    foreach (var abstractValue in row)
                    {
                        // Null cells are skipped, so moving a null to another position in a row
                        // can leave the bytes unchanged.
                        if (abstractValue is not null)
                        {
                            // Each cell adds the 4 bytes of its hash code, so this is a
                            // fingerprint rather than a serialisation.
                            stream.WriteBytes(BitConverter.GetBytes(abstractValue.GetHashCode()));
                        }
                    }
                }
                return stream.ToArray();
            }
        }
    }
}
