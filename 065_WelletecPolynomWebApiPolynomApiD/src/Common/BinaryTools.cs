using System.Globalization;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource
{
    /// <summary>
    /// Работа с двоичными данными.
    /// </summary>
    public static class BinaryTools
    {
        private static readonly string[] Units = { "B", "KB", "MB", "GB", "TB" };

        /// <summary>
        /// Размер в читаемом виде, например 1536 -> "1.5 KB".
        /// </summary>
        public static string GetBytesReadable(long length)
        {
            double value = length;
            var unit = 0;
            while (Math.Abs(value) >= 1024 && unit < Units.Length - 1)
            {
                value /= 1024;
                unit++;
            }

            return string.Format(CultureInfo.InvariantCulture, "{0:0.##} {1}", value, Units[unit]);
        }
    }
}
