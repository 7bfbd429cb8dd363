/*
 * Builds one shared CultureInfo copied from the current culture, with '.' as the decimal and date
 * separator and fixed day-first date and 24-hour time patterns. It also offers helpers to install
 * that culture as the default thread culture and to replace or detect characters in strings.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Welletec.Plm.Common
{
    public static class LoodsmanCulture
    {
        public static readonly CultureInfo Culture;

        static LoodsmanCulture()
        {
            // Cloned because CurrentCulture may be read-only; the base is the culture of whichever
            // thread first touches this class.
            Culture = (CultureInfo)CultureInfo.CurrentCulture.Clone();
            Culture.NumberFormat.NumberDecimalSeparator = ".";
            Culture.DateTimeFormat.DateSeparator = ".";
            Culture.DateTimeFormat.ShortDatePattern = "dd.MM.yyyy";
            Culture.DateTimeFormat.ShortTimePattern = "HH:mm";
            Culture.DateTimeFormat.LongTimePattern = "HH:mm:ss";
        }

        /// <summary>
        /// Only threads whose culture has not been set explicitly pick this up.
        /// </summary>
        public static void SetDefaultThreadCulture() => CultureInfo.DefaultThreadCurrentCulture = Culture;

        public static string ReplaceNonPrintCharacters(
            string value,
            IEnumerable<SpecCharacterReplacement> specCharsToReplace)
        {
            var strBuilder = new StringBuilder(value);
            // Replacements run in sequence over the whole text, so a later item also rewrites
            // characters produced by an earlier ReplacementString; each int code is cast to a
            // single UTF-16 char.
            foreach (var item in specCharsToReplace)
            {
                // clear non print characters
                strBuilder.Replace(((char)item.CharacterCode).ToString(), item.ReplacementString);
            }

            return strBuilder.ToString();
        }

        public static bool IsStringContainSpecChars(string str)
        {
            var ret = false;
            // Round-trips the text through code page 1251; any char that code page cannot hold
            // comes back changed, and the mismatch reports true.
            var testsField = Encoding.GetEncoding(1251).GetString(Encoding.GetEncoding(1251).GetBytes(str));
            if (str != testsField)
            {
                ret = true;
            }

            return ret;
        }

        public class SpecCharacterReplacement
        {
            public int CharacterCode;
            public string ReplacementString;
            public SpecCharacterReplacement(int characterCode, string replacementString)
            {
                CharacterCode = characterCode;
                ReplacementString = replacementString;
            }
        }
    }
}
