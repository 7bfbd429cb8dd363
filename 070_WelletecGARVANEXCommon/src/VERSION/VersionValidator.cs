/*
 * Validates and parses version-comparison strings of the form "[operator] version". The version
 * has one to four dot-separated numeric parts of up to three digits each, and the operator is one
 * of =, ==, !=, >, >=, <, <=. IsValid only tests for a match, optionally against the strict
 * pattern that rejects parts starting with zero. Parse returns the operator and the version as
 * text. ParseComparison splits the version into integers held in VersionParts and wraps the
 * outcome in ComparisonResult, and IsValidWithSemantics runs ParseComparison and then checks the
 * operator against the allowed spellings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Welletec.GARVANEX.Common.VERSION
{
    public class VersionCompareValidator
    {
        private static readonly string VersionPattern = @"(\d{1,3})(?:\.(\d{1,3}))?(?:\.(\d{1,3}))?(?:\.(\d{1,3}))?";
        /// <summary>
        /// Each part must begin with a digit 1-9, so "1.0" and "0.5" fail while "10.20" passes,
        /// because only the first digit of a part is restricted.
        /// </summary>
        private static readonly string VersionWithNoZero = @"([1-9]\d{0,2})(?:\.([1-9]\d{0,2}))?(?:\.([1-9]\d{0,2}))?(?:\.([1-9]\d{0,2}))?";

        /// <summary>
        /// "==?" accepts "=" or "==", and "&gt;=?" and "&lt;=?" accept the operator with or without
        /// the trailing "=".
        /// </summary>
        private static readonly string OperatorPattern = @"(?:==?|!=|>=?|<=?)";

        /// <summary>
        /// The pattern is anchored at both ends, so extra text fails the match, and an operator
        /// must be followed by at least one whitespace: "&gt;= 1.2" matches, "&gt;=1.2" does not,
        /// and "1234" fails because a part has at most three digits.
        /// </summary>
        private static readonly string FullPattern = $@"^\s*(?:({OperatorPattern})\s+)?{VersionPattern}\s*$";
        private static readonly string FullPatternStrict = $@"^\s*(?:({OperatorPattern})\s+)?{VersionWithNoZero}\s*$";

        /// <summary>
        /// Both regexes are built once per type and shared by all calls.
        /// </summary>
        private static readonly Regex ComparisonRegex = new(FullPattern, RegexOptions.Compiled);
        private static readonly Regex ComparisonRegexStrict = new(FullPatternStrict, RegexOptions.Compiled);

        public static bool IsValid(string input, bool allowZeroVersion = true)
        {
            if (string.IsNullOrWhiteSpace(input))
                return false;

            var regex = allowZeroVersion ? ComparisonRegex : ComparisonRegexStrict;

            return regex.IsMatch(input);
        }

        public static (string operatorStr, string version, bool isValid) Parse(string input)
        {
            if (string.IsNullOrWhiteSpace(input))
                return (null, null, false);

            var versionPattern = VersionPattern;
            // Here the whitespace after the operator is optional, so ">=1.2" is accepted. The
            // whole version is wrapped in group 2, so Groups[2] returns the full text such as
            // "1.2".
            var fullPattern = $@"^\s*(?:({OperatorPattern})\s*)?({versionPattern})\s*$";

            var match = Regex.Match(input, fullPattern);

            if (!match.Success)
                return (null, null, false);

            // A missing operator is returned as null, not as an empty string.
            string op = match.Groups[1].Success ? match.Groups[1].Value : null;
            string version = match.Groups[2].Value;

            return (op, version, true);
        }


        public static ComparisonResult ParseComparison(string input)
        {
            var result = new ComparisonResult();

            if (string.IsNullOrWhiteSpace(input))
            {
                result.IsValid = false;
                result.ErrorMessage = "Пустая строка";
                return result;
            }

            // Group 1 is the operator and groups 2-5 are the up to four version parts captured by
            // VersionPattern.
            var fullPattern = $@"^\s*(?:({OperatorPattern})\s+)?{VersionPattern}\s*$";
            var match = Regex.Match(input, fullPattern);

            if (!match.Success)
            {
                result.IsValid = false;
                result.ErrorMessage = "Не соответствует формату [оператор сравнения] версия";
                return result;
            }

            result.IsValid = true;
            result.OriginalString = input;

            // Группа 1: оператор (может отсутствовать)
            if (match.Groups[1].Success && !string.IsNullOrEmpty(match.Groups[1].Value))
                result.Operator = match.Groups[1].Value;
            else
                result.Operator = null;

            // Группы 2-5: парсинг версии
            var parts = new List<int>();
            // Trace for "  >= 1.20.3 ": groups 2, 3 and 4 hold "1", "20" and "3", group 5 fails
            // and stops the loop, giving parts [1, 20, 3]. int.Parse cannot overflow because each
            // part has at most three digits.
            for (int i = 2; i <= 5; i++)
            {
                if (!match.Groups[i].Success || string.IsNullOrEmpty(match.Groups[i].Value))
                    break;
                parts.Add(int.Parse(match.Groups[i].Value));
            }

            result.Version = new VersionParts(parts);

            return result;
        }

        public static bool IsValidWithSemantics(string input, out string errorMessage)
        {
            errorMessage = null;
            var result = ParseComparison(input);

            if (!result.IsValid)
            {
                errorMessage = result.ErrorMessage;
                return false;
            }

            // Проверка семантики
            if (result.Operator != null && !(result.Operator == "=" || result.Operator == "==" || 
                                             result.Operator == "!=" || result.Operator == ">" ||
                                             result.Operator == ">=" || result.Operator == "<" ||
                                             result.Operator == "<="))
            {
                errorMessage = "Неизвестный оператор: " + result.Operator;
                return false;
            }

            return true;
        }
    }

    public class VersionParts
    {
        /// <summary>
        /// Major is 0 when the list is empty, and the optional parts stay null when absent, with
        /// PartsCount telling how many were given.
        /// </summary>
        public int Major { get; private set; }
        public int? Minor { get; private set; }
        public int? Build { get; private set; }
        public int? Revision { get; private set; }
        public int PartsCount { get; private set; }

        public VersionParts(List<int> parts)
        {
            PartsCount = parts.Count;
            if (parts.Count > 0) Major = parts[0];
            if (parts.Count > 1) Minor = parts[1];
            if (parts.Count > 2) Build = parts[2];
            if (parts.Count > 3) Revision = parts[3];
        }

        public override string ToString()
        {
            // Major is lifted to int? and always has a value, so it is always printed, and [1, 20]
            // gives "1.20".
            return string.Join(".", new[] { Major, Minor, Build, Revision }
                .Where(x => x.HasValue)
                .Select(x => x.Value.ToString()));
        }
    }

    public class ComparisonResult
    {
        public bool IsValid { get; set; }
        public string ErrorMessage { get; set; }
        public string OriginalString { get; set; }
        public string Operator { get; set; }
        public VersionParts Version { get; set; }
    }
}
