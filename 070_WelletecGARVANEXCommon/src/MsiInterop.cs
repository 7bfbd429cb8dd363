using System.Text;
using System.Runtime.InteropServices;
using System;

namespace Welletec.GARVANEX.Common
{
    /// <summary>
    /// Содержит методы для взаимодействия с Windows Installer (MSI).
    /// </summary>
    public static class MsiInterop
    {
        private const int MSIDBOPEN_READONLY = 0;

        /// <summary>
        /// Открывает MSI-базу данных.
        /// </summary>
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        internal static extern uint MsiOpenDatabase(
            string szDatabasePath,
            IntPtr phPersist,
            out IntPtr hDatabase);

        /// <summary>
        /// Создаёт SQL-запрос для выполнения.
        /// </summary>
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        internal static extern uint MsiDatabaseOpenView(
            IntPtr hDatabase,
            string szQuery,
            out IntPtr hView);

        /// <summary>
        /// Выполняет SQL-запрос.
        /// </summary>
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        internal static extern uint MsiViewExecute(
            IntPtr hView,
            IntPtr hRecord);

        /// <summary>
        /// Получает следующую строку результата.
        /// </summary>
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        internal static extern uint MsiViewFetch(
            IntPtr hView,
            out IntPtr hRecord);

        /// <summary>
        /// Получает строковое значение поля записи.
        /// </summary>
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        internal static extern uint MsiRecordGetString(
            IntPtr hRecord,
            uint uiFieldIndex,
            StringBuilder pszValueBuf,
            ref uint pcbValueBuf);

        /// <summary>
        /// Закрывает дескриптор MSI.
        /// </summary>
        [DllImport("msi.dll")]
        internal static extern uint MsiCloseHandle(IntPtr hAny);

        /// <summary>
        /// Получает GUID (ProductCode) из MSI-файла.
        /// </summary>
        /// <param name="filePath">Путь к MSI-файлу.</param>
        /// <returns>Строка с GUID продукта или пустая строка в случае ошибки.</returns>
        public static string GetProductCode(string filePath)
        {
            IntPtr hDatabase = IntPtr.Zero;
            IntPtr hView = IntPtr.Zero;
            IntPtr hRecord = IntPtr.Zero;

            // Every failure ends in an empty string, and all three MSI handles are
            // closed in the finally block.
            try
            {
                // Открываем базу данных MSI
                if (MsiOpenDatabase(filePath, IntPtr.Zero, out hDatabase) != 0)
                    throw new Exception("Ошибка открытия базы данных MSI.");

                // Создаём запрос для получения ProductCode
                if (MsiDatabaseOpenView(hDatabase, "SELECT `Value` FROM `Property` WHERE `Property`='ProductCode'", out hView) != 0)
                    throw new Exception("Ошибка выполнения SQL-запроса.");

                // Выполняем запрос
                if (MsiViewExecute(hView, IntPtr.Zero) != 0)
                    throw new Exception("Ошибка выполнения SQL-запроса.");

                // Получаем результат
                if (MsiViewFetch(hView, out hRecord) != 0 || hRecord == IntPtr.Zero)
                    return string.Empty;

                // Чтение строки из записи
                uint bufferSize = 1024;
                StringBuilder valueBuffer = new StringBuilder((int)bufferSize);
                // Field index 1 is the first and only selected column, Value.
                if (MsiRecordGetString(hRecord, 1, valueBuffer, ref bufferSize) != 0)
                    throw new Exception("Ошибка получения значения ProductCode.");

                return valueBuffer.ToString();
            }
            catch (Exception)
            {
            }
            finally
            {
                if (hRecord != IntPtr.Zero)
                    MsiCloseHandle(hRecord);
                if (hView != IntPtr.Zero)
                    MsiCloseHandle(hView);
                if (hDatabase != IntPtr.Zero)
                    MsiCloseHandle(hDatabase);
            }

            return string.Empty;
        }
    }

    /// <summary>
    /// Utility class used to read data from msi files
    /// </summary>
    public class MSIInfo
    {
        /// <summary>
        /// Gets the product code of an MSI file
        /// </summary>
        /// <param name="msiFilePath">path of the MSI file</param>
        /// <returns>product code of the MSI file</returns>
        public static string? GetProductCode(string msiFilePath)
        {
            // Uses the COM automation object, so this runs only on Windows with Windows Installer
            // registered; failures throw rather than returning null.
            Type installerType = Type.GetTypeFromProgID("WindowsInstaller.Installer")!;
            object installer = Activator.CreateInstance(installerType)!;
            object database = installerType.InvokeMember("OpenDatabase", System.Reflection.BindingFlags.InvokeMethod, null, installer, new object[] { msiFilePath, 0 })!;
            object view = database.GetType().InvokeMember("OpenView", System.Reflection.BindingFlags.InvokeMethod, null, database, new object[] { "SELECT Value FROM Property WHERE Property = 'ProductCode'" })!;
            view.GetType().InvokeMember("Execute", System.Reflection.BindingFlags.InvokeMethod, null, view, null);
            object? record = view.GetType().InvokeMember("Fetch", System.Reflection.BindingFlags.InvokeMethod, null, view, null);
            // A null record means the package has no ProductCode property.
            if (record != null)
                return (string?)record.GetType().InvokeMember("StringData", System.Reflection.BindingFlags.GetProperty, null, record, new object[] { 1 });
            return null;
        }

    }

}
