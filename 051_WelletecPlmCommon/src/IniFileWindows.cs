/*
 * Reads and writes key/value pairs in an INI file through NativeMethods profile calls. It keeps
 * only the file path, so every call goes back to the file. Typed getters go through the string
 * GetValue, passing their default as invariant text and falling back to it when the result does
 * not parse. Typed setters go through the string SetValue with invariant formatting, so a written
 * value reads back the same way.
 */
using System;
using System.Globalization;
using System.Text;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Plm.Common
{
    /// <summary>
    /// Реализация класса для работы с ini-файлами для Windows платформ.
    /// </summary>
    internal class IniFileWindows : IIniFile
    {
        internal IniFileWindows(string filename)
        {
            FileName = filename;
        }

        public string FileName { get; }

        public Encoding FileEncoding { get; set; }

        public Dictionary<string, string> GetSection(string sectionName)
        {
            const int sectionMaxCharLength = 32767;

            // The section comes back as entries separated by '\0' chars, in a buffer of at most
            // this many chars; a negative count is treated as nothing read.
            var charBuffer = new char[sectionMaxCharLength];
            var numReturned = NativeMethods.GetPrivateProfileSection(sectionName, charBuffer, charBuffer.Length, FileName);

            var rawStr = new string(charBuffer, 0, numReturned < 0 ? 0 : numReturned);
            // new char[1] is a single '\0' separator. Splitting on the first '=' only keeps '='
            // inside values, e.g. "a=b=c" gives key "a" and value "b=c". Entries without '=' are
            // dropped, and keys that differ only by case make ToDictionary throw.
            return rawStr.Split(new char[1], System.StringSplitOptions.RemoveEmptyEntries)
            .Select(x => x.Split(new[] { '=' }, 2))
            .Where(x => x.Length == 2)
            .ToDictionary(x => x[0], x => x[1], System.StringComparer.InvariantCultureIgnoreCase);
        }

        [Obsolete]
        public Dictionary<string, string> LoadSection(string sectionName) => GetSection(sectionName);

        public string GetValue(string sectionName, string key, string defaultValue = "")
        {
            const int maxCharBufferLength = 32767;
            var sb = new StringBuilder(maxCharBufferLength);
            NativeMethods.GetPrivateProfileString(sectionName, key, defaultValue, sb, sb.Capacity, FileName);
            return sb.ToString();
        }

        public bool GetValue(string sectionName, string key, bool defaultValue)
        {
            // The default is passed as "True"/"False", which int.TryParse rejects, so a missing
            // key falls back to defaultValue. Any nonzero integer means true, e.g. "2" gives true,
            // "0" gives false and "yes" gives the default.
            if (int.TryParse(GetValue(sectionName, key, defaultValue.ToString(CultureInfo.InvariantCulture)),
                out var intRes))
                return intRes != 0;

            return defaultValue;
        }

        public int GetValue(string sectionName, string key, int defaultValue)
        {
            // NumberStyles.Any allows spaces, group separators and a zero fraction, e.g. "1,000"
            // gives 1000 and "1.0" gives 1, while "1.5" fails and returns the default.
            if (int.TryParse(GetValue(sectionName, key, defaultValue.ToString(CultureInfo.InvariantCulture)),
                NumberStyles.Any, CultureInfo.InvariantCulture, out var intRes))
                return intRes;

            return defaultValue;
        }

        public double GetValue(string sectionName, string key, double defaultValue)
        {
            if (double.TryParse(GetValue(sectionName, key, defaultValue.ToString(CultureInfo.InvariantCulture)),
                NumberStyles.Any, CultureInfo.InvariantCulture, out var doubleRes))
                return doubleRes;

            return defaultValue;
        }

        public void SetValue(string sectionName, string key, string value)
        {
            NativeMethods.WritePrivateString(sectionName, key, value, FileName);
        }

        public void SetValue(string sectionName, string key, bool value)
        {
            // Written as "1"/"0" so that the bool GetValue, which parses integers, reads it back.
            SetValue(sectionName, key, value ? "1" : "0");
        }

        public void SetValue(string sectionName, string key, int value)
        {
            SetValue(sectionName, key, value.ToString(CultureInfo.InvariantCulture));
        }

        public void SetValue(string sectionName, string key, double value)
        {
            SetValue(sectionName, key, value.ToString(CultureInfo.InvariantCulture));
        }
    }
}
