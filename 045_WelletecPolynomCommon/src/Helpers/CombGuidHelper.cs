using System;

namespace Welletec.Polynom.Common.Helpers
{

    /// <summary>
    /// Поддержим порядок Guid в базе
    /// http://www.informit.com/articles/printerfriendly/25862
    /// </summary>
    public static class CombGuidHelper
    {
        public static Guid NewGuid()
        {
            var uniqueKey = Guid.NewGuid().ToByteArray();
            // Days are counted from this base date in local time.
            var baseDate = new DateTime(1900, 1, 1);
            var now = DateTime.Now;
            // Получаем Days и Milliseconds
            var days = new TimeSpan(now.Ticks - baseDate.Ticks);
            var timeOfDay = now.TimeOfDay;
            // Преобразуем в последовательность байтов Big-Endian, чтобы обеспечить проверку в базе данных
            var daysArray = BitConverter.GetBytes(days.Days);
            // Время имеет разрешение до 300 раз большее чем обычный Guid
            var timeArray = BitConverter.GetBytes((long)(timeOfDay.TotalMilliseconds / 3.333333));
            // Reversed to big-endian so the highest-order byte comes first in the key.
            Array.Reverse(daysArray);
            Array.Reverse(timeArray);

            // Копируем байты в последние 6 байтов
            Array.Copy(daysArray, daysArray.Length - 2, uniqueKey, uniqueKey.Length - 6, 2);
            // The last 4 bytes take the time of day; the first 10 random bytes stay as they are.
            Array.Copy(timeArray, timeArray.Length - 4, uniqueKey, uniqueKey.Length - 4, 4);
            return new Guid(uniqueKey);
        }
    }
}
