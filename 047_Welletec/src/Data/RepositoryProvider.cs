using System;

namespace Welletec.Data
{
    /// <summary>
    /// Список известных провайдеров.
    /// </summary>
    public static class RepositoryProvider
    {
        /// <summary>
        /// Имя провайдера для SQL Server.
        /// </summary>
        public const string SqlServer = "mssql";

        /// <summary>
        /// Имя провайдера для Oracle.
        /// </summary>
        public const string Oracle = "oracle";

        /// <summary>
        /// Имя провайдера для OleDB без указания СУБД.
        /// </summary>
        public const string OleDatabase = "oledb";

        /// <summary>
        /// Имя провайдера для PostgreSQL.
        /// </summary>
        public const string Postgres = "pgsql";

        /// <summary>
        /// Имя провайдера для файла архива моделей линтера
        /// </summary>
        public const string Linter = "linter";

        /// <summary>
        /// Имя провайдера для файла.
        /// </summary>
        public const string File = "file";


        /// <summary>
        /// Определяет является ли провайдер известным.
        /// </summary>
        /// <param name="provider">Имя провайдера.</param>
        /// <returns>
        /// true, если провайдер известен; в противном случае - false.
        /// </returns>
        public static bool IsKnown(string provider)
        {
            // Null or empty names are never known.
            if (string.IsNullOrEmpty(provider))
                return false;

            // Names are matched ignoring case, so "MSSQL" is known.
            var lowerValue = provider.ToLower();

            if (lowerValue == SqlServer ||
                lowerValue == Oracle ||
                lowerValue == OleDatabase ||
                lowerValue == Postgres || 
                lowerValue == Linter ||
                lowerValue == File)
                return true;

            return false;
        }
    }
}
