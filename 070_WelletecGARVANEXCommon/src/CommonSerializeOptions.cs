/*
 * Builds System.Text.Json options that include public fields, write indented output and leave
 * Basic Latin and Cyrillic characters unescaped. One variant also preserves object references.
 */
using System;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Unicode;

namespace Welletec.GARVANEX.Common
{
    public static class CommonSerializeOptions
    {
        // Джейсон не может сериализовать Exception, поэтому делаем маркер стека и маркер имени лога, а потом разберем
        public const string StackTraceMarker = "§ST§";
        public const string LogFileMarker = "§LF§";
        /// <summary>
        /// Returns a fresh instance on each call. Preserve adds $id/$ref metadata so shared or
        /// cyclic object graphs round-trip, and readers must use the same setting to resolve it.
        /// </summary>
        public static JsonSerializerOptions Get()
        {
            JsonSerializerOptions options = new JsonSerializerOptions();
            options.IncludeFields = true;
            options.WriteIndented = true;
            options.ReferenceHandler = System.Text.Json.Serialization.ReferenceHandler.Preserve;
            options.Encoder = JavaScriptEncoder.Create(UnicodeRanges.BasicLatin, UnicodeRanges.Cyrillic);
            return options;
        }
        /// <summary>
        /// Uses the same settings without reference metadata and produces plain JSON. A cyclic
        /// graph makes the serializer throw instead of emitting $ref.
        /// </summary>
        public static JsonSerializerOptions GetWithoutReferencePreservation()
        {
            JsonSerializerOptions options = new JsonSerializerOptions();
            options.IncludeFields = true;
            options.WriteIndented = true;
            options.Encoder = JavaScriptEncoder.Create(UnicodeRanges.BasicLatin, UnicodeRanges.Cyrillic);
            return options;
        }

    }
}
