using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace Welletec.Reports
{
    /// <summary>
    /// Constants of the reports library: default fonts, storage versions of the zip format, script name rules.
    /// </summary>
    internal static class Globals
    {
        public const string DEFAULT_FONT_NAME = "GOST type B";
        public const string WELLETEC_DEFAULT_FONT_NAME = "GOST type A";
        public const string WELLETEC_SYMBOLS_FONT_NAME = "GOST type A Symbols";
        public const string SYSTEM_FONT_NAME = "Arial";
        public const double DEFAULT_FONT_SIZE = 10;
        public const uint DEFAULT_FONT_COLOR = 0xFF000000;

        // Versions of the stored (zip) form, oldest first; the writer always writes CurrentStorageVersion.
        public const int StorageVersion_AddIsSystemPropertyToScriptFunction = 2;
        public const int StorageVersion_AddedFillReportTableScriptsToOutputModel = 3;
        public const int StorageVersion_AddedFillReportTableRowScriptsToOutputModel = 4;
        public const int StorageVersion_DeletedEmptyLinesBeforAfter = 5;
        public const int StorageVersion_WrapTextAdded = 6;
        public const int StorageVersion_AddedMarkersToTable = 7;
        public const int StorageVersion_AddedUnpackingImageFilesToTemporaryFolder = 8;
        public const int StorageVersion_AddedServiceSymbolSetting = 9;
        public const int StorageVersion_AddedEndToEndNumberingToOutputModel = 10;
        public const int CurrentStorageVersion = StorageVersion_AddedEndToEndNumberingToOutputModel;

        public static readonly Encoding Cp1251Encoding = GetCp1251();

        /// <summary>A script function name: a C# identifier.</summary>
        public static readonly Regex FunctionNameRegex = new Regex(@"^[A-Za-z_][A-Za-z0-9_]*$", RegexOptions.Compiled);

        /// <summary>C# keywords, which can't name a generated method.</summary>
        public static readonly string[] ProhibitedFunctionNames =
        {
            "abstract", "as", "base", "bool", "break", "byte", "case", "catch", "char", "checked", "class", "const", "continue",
            "decimal", "default", "delegate", "do", "double", "else", "enum", "event", "explicit", "extern", "false", "finally",
            "fixed", "float", "for", "foreach", "goto", "if", "implicit", "in", "int", "interface", "internal", "is", "lock", "long",
            "namespace", "new", "null", "object", "operator", "out", "override", "params", "private", "protected", "public",
            "readonly", "ref", "return", "sbyte", "sealed", "short", "sizeof", "stackalloc", "static", "string", "struct", "switch",
            "this", "throw", "true", "try", "typeof", "uint", "ulong", "unchecked", "unsafe", "ushort", "using", "virtual", "void",
            "volatile", "while"
        };

        private static Encoding GetCp1251()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            return Encoding.GetEncoding(1251);
        }

        /// <summary>
        /// Removes every subscriber of the event by clearing its backing field (searched up the base types).
        /// </summary>
        public static void ClearEventInvocations(this object obj, string eventName)
        {
            for (var type = obj.GetType(); type != null; type = type.BaseType)
            {
                var field = type.GetField(eventName, BindingFlags.Static | BindingFlags.Instance | BindingFlags.NonPublic);
                if (field != null && typeof(Delegate).IsAssignableFrom(field.FieldType))
                {
                    field.SetValue(obj, null);
                    return;
                }
            }
        }

        /// <summary>
        /// Decodes a 22-character id (6 bits a character: a-z, A-Z, 0-9, '_', '.') into a Guid.
        /// </summary>
        public static Guid StringIdToGuid(string id)
        {
            if (string.IsNullOrWhiteSpace(id) || id.Length != 22)
                throw new ArgumentException(nameof(id));

            static int Decode(char c) => c == '.' ? 63 : c == '_' ? 62 : c >= 'a' ? c - 'a' : c >= 'A' ? c - 'A' + 26 : c - '0' + 52;

            var bytes = new List<byte>();
            for (int part = 0; part < 4; part++)
            {
                int offset = part * 5;
                int value = (Decode(id[offset]) << 26) | (Decode(id[offset + 1]) << 20) | (Decode(id[offset + 2]) << 14) | (Decode(id[offset + 3]) << 8) | (Decode(id[offset + 4]) << 2);
                // Character 20 holds the final 2 bits of the first three parts, highest first;
                // character 21 those of the fourth.
                if (part == 3)
                    value |= Decode(id[21]) & 0x3;
                else
                    value |= (Decode(id[20]) >> (4 - 2 * part)) & 0x3;
                bytes.AddRange(BitConverter.GetBytes(value));
            }
            return new Guid(bytes.ToArray());
        }
    }

    /// <summary>Type tags of variant values in the stored form (OLE/Delphi variant codes).</summary>
    internal enum VariantType : ushort
    {
        Empty = 0, Null = 1, Short = 2, Int = 3, Currency = 6, Date = 7, String = 8, Error = 10, Boolean = 11,
        SByte = 16, Byte = 17, UShort = 18, UInt = 19, Int64 = 20, UInt64 = 21, Long = 22, ULong = 23, Char = 24,
        Double = 5, User = 36, Array = 0x2000
    }

    /// <summary>Borders of an output area's cells (the "BordersStyle" attribute).</summary>
    public enum BorderStyle
    {
        None,
        ShowShadow
    }

    /// <summary>Thrown on use of an element that was destroyed (its document closed or the element removed).</summary>
    public class ElementDestroyedException : InvalidOperationException
    {
        public ElementDestroyedException() : base(Resources.ElementDestroyedAndCanNotBeUsed) { }
    }

    /// <summary>Thrown on a change of a system element, which is read-only.</summary>
    public class ElementIsSystemException : InvalidOperationException
    {
        public ElementIsSystemException() : base(Resources.ElementIsSystemAndCanNotBeChanged) { }
    }
}
